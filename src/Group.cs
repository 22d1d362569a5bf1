using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;

namespace FormsDesigner.Data
{
    [DataContract]
    public class Group : IEquatable<Group>, IComparable<Group>, IComparable, INotifyPropertyChanged
    {
        private Guid _id;

        private string _name;

        private int _spGroupId;

        private string _rule;

        private int _priority;

        /// <summary>
        /// Records which attribute layout ReadXml last used. It has no DataMember attribute, so
        /// data-contract serialization leaves it out.
        /// </summary>
        public Version ReadSchemaVersion { get; private set; }

        [DataMember]
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Assigning the value already held raises no event. The other setters follow the
                // same pattern.
                if (_id != value)
                {
                    _id = value;
                    // The event is null when nothing has subscribed, so it is raised only if a
                    // handler exists.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id"));
                    }
                }
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                    }
                }
            }
        }

        [DataMember]
        public int SPGroupId
        {
            get
            {
                return _spGroupId;
            }
            set
            {
                if (_spGroupId != value)
                {
                    _spGroupId = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("SPGroupId"));
                    }
                }
            }
        }

        [DataMember]
        public string Rule
        {
            get
            {
                return _rule;
            }
            set
            {
                if (_rule != value)
                {
                    _rule = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Rule"));
                    }
                }
            }
        }

        [DataMember]
        public int Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                if (_priority != value)
                {
                    _priority = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Priority"));
                    }
                }
            }
        }

        public Group()
        {
            // A new instance assumes the current layout until ReadXml supplies another version.
            ReadSchemaVersion = new Version("2.0.0.0");
        }

        #region implement IEquatable
        public bool Equals(Group other)
        {
            if (other == null)
                return false;
            return Id.Equals(other.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var group = obj as Group;
            if (group == null)
                return false;
            return Equals(group);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Reads to the end of the reader and applies every start element in turn, so the last
        /// element's attributes win. Version.Equals compares all four components, so a schema of
        /// new Version("2.0") has build and revision -1 and matches neither branch; nothing is set
        /// in that case.
        /// </summary>
        public void ReadXml(XmlReader reader, Version schema)
        {
            ReadSchemaVersion = schema;
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (ReadSchemaVersion.Equals(new Version("2.0.0.0")))
                    {
                        // A missing ID, SPGroupID or Priority attribute passes null to the Guid
                        // constructor or Int32.Parse, which throws.
                        Id = new Guid(reader.GetAttribute("ID"));
                        Name = reader.GetAttribute("Name");
                        Rule = reader.GetAttribute("Rule");
                        SPGroupId = Int32.Parse(reader.GetAttribute("SPGroupID"));
                        Priority = Int32.Parse(reader.GetAttribute("Priority"));
                    }
                    // In this layout the ID attribute holds the numeric group id, and the fields
                    // the layout lacks get fixed defaults.
                    if (ReadSchemaVersion.Equals(new Version("1.0.0.0")))
                    {
                        Id = Guid.Empty;
                        SPGroupId = Int32.Parse(reader.GetAttribute("ID"));
                        Name = reader.GetAttribute("Name");
                        Priority = 0;
                        Rule = String.Empty;
                    }
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Group");
            writer.WriteAttributeString("ID", Id.ToString());
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("Rule", Rule);
            writer.WriteAttributeString("SPGroupID", SPGroupId.ToString());
            writer.WriteAttributeString("Priority", Priority.ToString());
            writer.WriteEndElement();
        }

        public int CompareTo(Group other)
        {
            // Sorts ascending by Priority. For example, priorities 5 and 2 give a positive result,
            // so the priority-2 group comes first. other must not be null.
            return Priority.CompareTo(other.Priority);
        }

        public int CompareTo(object obj)
        {
            // obj must be a Group. Any other type makes the cast throw.
            return CompareTo((Group)obj);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
