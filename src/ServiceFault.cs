/*
 * Serializable error report that copies an exception's message, stack trace and full text, and
 * keeps named string arguments, rendering them as one delimited string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace FormsDesigner.Data
{
    [DataContract]
    public class ServiceFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public Dictionary<string, string> Args { get; set; }

        /// <summary>
        /// Args starts as an empty dictionary, so ToString can enumerate it.
        /// </summary>
        public ServiceFault()
        {
            Args = new Dictionary<string, string>();
        }

        public ServiceFault(Exception ex) : this()
        {
            Message = ex.Message;
            StackTrace = ex.StackTrace;
            Details = ex.ToString();
        }

        public override string ToString()
        {
            // Prints the message and stack trace, then each arg as "key: value" joined by blank
            // lines, separated by hash rules; Details is left out.
            return string.Format("{0}\n##################################\n{1}\n##################################\n{2}", Message, StackTrace, string.Join("\n\n", Args.Select(p => string.Format("{0}: {1}", p.Key, p.Value)).ToArray()));
        }
    }
}
