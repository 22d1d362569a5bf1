/*
 * Describes a license for serialization; its expiry date is computed on read and never
 * transferred.
 */
using System;
using System.Runtime.Serialization;

namespace FormsDesigner.Data
{
    [DataContract]
    public class License
    {
        [DataMember]
        public LicenseType Type { get; set; }
        [DataMember]
        public int RemainingDays { get; set; }
        [DataMember]
        public string Details { get; set; }
        /// <summary>
        /// Not a data member: a Trial with 5 RemainingDays yields today plus 5 on every read, and
        /// other types give null.
        /// </summary>
        public DateTime? ExpiryDate
        {
            get
            {
                if(Type == LicenseType.Trial)
                {
                    return DateTime.Today.AddDays(RemainingDays);
                }
                return null;
            }
        }
    }
}
