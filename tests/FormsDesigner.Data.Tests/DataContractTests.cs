/*
 * Tests for the data contract types: how Group reads both XML schema layouts and writes the 2.0
 * layout, Group equality by Id and ordering by Priority, and its change notifications. They also
 * cover License expiry, ServiceFault text and DataContractSerializer round trips. The Read, Write
 * and RoundTrip helpers hold the reader, writer and serializer setup, so each test only builds
 * values and compares them. The tests share no mutable state, only the two schema versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using FormsDesigner.Data;
using Xunit;

namespace FormsDesigner.Data.Tests
{
    public class DataContractTests
    {
        /// <summary>
        /// Passed to ReadXml to pick the attribute layout, and compared against ReadSchemaVersion
        /// to show which layout was read.
        /// </summary>
        private static readonly Version Schema2 = new Version("2.0.0.0");

        private static readonly Version Schema1 = new Version("1.0.0.0");

        /// <summary>
        /// Builds a fresh Group for every call, so no values carry over between tests, and disposes
        /// the reader once ReadXml returns.
        /// </summary>
        private static Group Read(string xml, Version schema)
        {
            var group = new Group();
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                group.ReadXml(reader, schema);
            }
            return group;
        }

        /// <summary>
        /// OmitXmlDeclaration keeps the output starting at the Group element, which the exact
        /// string comparison in the write test depends on. The writer must be disposed before
        /// ToString, or buffered output may be missing.
        /// </summary>
        private static string Write(Group group)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                group.WriteXml(writer);
            }
            return text.ToString();
        }

        /// <summary>
        /// The wire text is captured as UTF-8 so tests can check what was or wasn't serialized.
        /// Position is reset to 0 because the stream sits at its end after writing, and ReadObject
        /// would otherwise find nothing to read.
        /// </summary>
        private static T RoundTrip<T>(T value, out string wire)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                wire = Encoding.UTF8.GetString(stream.ToArray());
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void ReadXml_Schema2_SetsAllProperties()
        {
            var id = Guid.NewGuid();
            // The attribute holds the escaped form x &gt; 1, so a correct read must yield the
            // plain text x > 1.
            var group = Read(string.Format("<Group ID=\"{0}\" Name=\"Sales\" Rule=\"x &gt; 1\" SPGroupID=\"12\" Priority=\"3\"/>", id), Schema2);

            Assert.Equal(id, group.Id);
            Assert.Equal("Sales", group.Name);
            Assert.Equal("x > 1", group.Rule);
            Assert.Equal(12, group.SPGroupId);
            Assert.Equal(3, group.Priority);
            Assert.Equal(Schema2, group.ReadSchemaVersion);
        }

        /// <summary>
        /// The cases are a malformed Guid, a missing SPGroupID and a non-numeric Priority.
        /// ThrowsAny is used because the test doesn't pin any one exception type.
        /// </summary>
        [Theory]
        [InlineData("<Group ID=\"not-a-guid\" Name=\"a\" Rule=\"\" SPGroupID=\"1\" Priority=\"1\"/>")]
        [InlineData("<Group ID=\"00000000-0000-0000-0000-000000000001\" Name=\"a\" Rule=\"\" Priority=\"1\"/>")]
        [InlineData("<Group ID=\"00000000-0000-0000-0000-000000000001\" Name=\"a\" Rule=\"\" SPGroupID=\"1\" Priority=\"high\"/>")]
        public void ReadXml_Schema2_MalformedOrMissingAttributeThrows(string xml)
        {
            Assert.ThrowsAny<Exception>(() => Read(xml, Schema2));
        }

        [Fact]
        public void ReadXml_Schema1_MapsIdToSPGroupIdAndDefaultsTheRest()
        {
            // In schema 1 the ID attribute is the numeric group id, so 42 lands in SPGroupId. The
            // Guid Id stays empty, and the absent Rule and Priority default to an empty string and
            // 0.
            var group = Read("<Group ID=\"42\" Name=\"Sales\"/>", Schema1);

            Assert.Equal(42, group.SPGroupId);
            Assert.Equal("Sales", group.Name);
            Assert.Equal(Guid.Empty, group.Id);
            Assert.Equal(string.Empty, group.Rule);
            Assert.Equal(0, group.Priority);
            Assert.Equal(Schema1, group.ReadSchemaVersion);
        }

        [Fact]
        public void WriteXml_WritesSchema2LayoutThatReadsBack()
        {
            var group = new Group { Id = Guid.NewGuid(), Name = "Sales", Rule = "r", SPGroupId = 7, Priority = 2 };
            var back = Read(Write(group), Schema2);
            Assert.Equal(new object[] { group.Id, "Sales", "r", 7, 2 }, new object[] { back.Id, back.Name, back.Rule, back.SPGroupId, back.Priority });

            var legacy = Read("<Group ID=\"42\" Name=\"Sales\"/>", Schema1);
            // A legacy group always comes back in the full 2.0 layout, with Guid.Empty and the
            // defaults written out. The exact string also fixes the attribute order and the space
            // XmlWriter puts before the closing slash.
            Assert.Equal(string.Format("<Group ID=\"{0}\" Name=\"Sales\" Rule=\"\" SPGroupID=\"42\" Priority=\"0\" />", Guid.Empty), Write(legacy));
            var upgraded = Read(Write(legacy), Schema2);
            Assert.Equal(new object[] { Guid.Empty, "Sales", "", 42, 0 }, new object[] { upgraded.Id, upgraded.Name, upgraded.Rule, upgraded.SPGroupId, upgraded.Priority });
        }

        [Fact]
        public void Equality_UsesIdAlone()
        {
            var id = Guid.NewGuid();
            // Two groups with the same Id but different names collapse to one entry, which needs
            // GetHashCode as well as Equals to depend on Id alone.
            var set = new HashSet<Group> { new Group { Id = id, Name = "a" }, new Group { Id = id, Name = "b" } };

            Assert.Single(set);
            Assert.NotEqual(new Group { Id = id }, new Group { Id = Guid.NewGuid() });
            Assert.False(new Group().Equals(null));
            Assert.False(new Group().Equals("not a group"));
        }

        [Fact]
        public void Sort_OrdersByPriority()
        {
            var list = new List<Group> { new Group { Priority = 3 }, new Group { Priority = 1 }, new Group { Priority = 2 } };
            // List.Sort goes through the generic comparison and ArrayList.Sort through IComparable
            // on object, so both CompareTo overloads are exercised.
            var array = new ArrayList(list);

            list.Sort();
            array.Sort();

            Assert.Equal(new[] { 1, 2, 3 }, list.ConvertAll(g => g.Priority));
            Assert.Equal(new[] { 1, 2, 3 }, array.Cast<Group>().Select(g => g.Priority));
            Assert.Throws<InvalidCastException>(() => new Group().CompareTo((object)"not a group"));
        }

        [Fact]
        public void PropertyChanged_RaisedOnlyWhenValueChanges()
        {
            var group = new Group();
            var names = new List<string>();
            group.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            var id = Guid.NewGuid();

            // The second pass assigns the same values again, so each name is expected once, in
            // assignment order; a second entry would mean an event fired without a change.
            for (var i = 0; i < 2; i++)
            {
                group.Id = id;
                group.Name = "n";
                group.SPGroupId = 1;
                group.Rule = "r";
                group.Priority = 1;
            }

            Assert.Equal(new[] { "Id", "Name", "SPGroupId", "Rule", "Priority" }, names);
        }

        [Fact]
        public void ExpiryDate_OnlyForTrial()
        {
            // Only a trial derives an expiry, as today plus RemainingDays; for example 30 days
            // gives today plus 30, and the other types give null.
            Assert.Equal(DateTime.Today.AddDays(30), new License { Type = LicenseType.Trial, RemainingDays = 30 }.ExpiryDate);
            Assert.Null(new License { Type = LicenseType.Developer, RemainingDays = 30 }.ExpiryDate);
            Assert.Null(new License { Type = LicenseType.Production, RemainingDays = 30 }.ExpiryDate);
        }

        [Fact]
        public void ServiceFault_FromException()
        {
            Exception caught;
            try
            {
                throw new InvalidOperationException("outer", new ArgumentException("inner cause"));
            }
            catch (Exception ex)
            {
                caught = ex;
            }

            // The constructor takes Message and StackTrace from the exception, and Details also
            // carries the inner exception's text.
            var fault = new ServiceFault(caught);
            fault.Args.Add("form", "Edit");
            fault.Args.Add("user", "7");

            Assert.Equal("outer", fault.Message);
            Assert.Equal(caught.StackTrace, fault.StackTrace);
            Assert.Contains("inner cause", fault.Details);
            var rule = "##################################";
            // Expected text: the message, a rule of hashes, the stack trace, the rule again, then
            // each arg as "key: value", with a blank line between args.
            Assert.Equal(string.Format("outer\n{0}\n{1}\n{0}\nform: Edit\n\nuser: 7", rule, caught.StackTrace), fault.ToString());
        }

        [Fact]
        public void Contracts_SurviveDataContractSerialization()
        {
            string wire;
            var sent = new Group { Id = Guid.NewGuid(), Name = "n", Rule = "r", SPGroupId = 4, Priority = 5 };
            var group = RoundTrip(sent, out wire);
            Assert.Equal(new object[] { sent.Id, "n", "r", 4, 5 }, new object[] { group.Id, group.Name, group.Rule, group.SPGroupId, group.Priority });

            var license = RoundTrip(new License { Type = LicenseType.Trial, RemainingDays = 10, Details = "d" }, out wire);
            // ExpiryDate never goes on the wire, yet it still comes back as today plus 10 because
            // it is derived from RemainingDays.
            Assert.DoesNotContain("ExpiryDate", wire);
            Assert.Equal(new object[] { LicenseType.Trial, 10, "d" }, new object[] { license.Type, license.RemainingDays, license.Details });
            Assert.Equal(DateTime.Today.AddDays(10), license.ExpiryDate);

            var result = RoundTrip(new RuleValidationResult { IsValid = true, Message = "ok" }, out wire);
            Assert.True(result.IsValid);
            Assert.Equal("ok", result.Message);

            var fault = new ServiceFault { Message = "m", StackTrace = "s", Details = "d" };
            fault.Args.Add("k", "v");
            var faultBack = RoundTrip(fault, out wire);
            Assert.Equal(new object[] { "m", "s", "d", "v" }, new object[] { faultBack.Message, faultBack.StackTrace, faultBack.Details, faultBack.Args["k"] });

            // The combined flags Display and Edit must survive as a single value, 5 here.
            Assert.Equal(5, (int)RoundTrip(Forms.Display | Forms.Edit, out wire));
        }
    }
}
