/*
 * Declares data-contract enums: combinable form modes and a license category.
 */
using System;
using System.Runtime.Serialization;

namespace FormsDesigner.Data
{
    /// <summary>
    /// Each value is a distinct bit, so New | Edit combines to 6.
    /// </summary>
    [Flags]
    [DataContract]
    public enum Forms
    {
        [EnumMember]
        Display = 1,
        [EnumMember]
        New = 2,
        [EnumMember]
        Edit = 4,
    }
    [DataContract]
    public enum LicenseType
    {
        [EnumMember]
        Trial,
        [EnumMember]
        Developer,
        [EnumMember]
        Production
    }
}
