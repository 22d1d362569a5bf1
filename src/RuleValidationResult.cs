/*
 * Serializable pass/fail outcome of a rule check, with a message.
 */
using System.Runtime.Serialization;

namespace FormsDesigner.Data
{
    [DataContract]
    public class RuleValidationResult
    {
        [DataMember]
        public bool IsValid { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
