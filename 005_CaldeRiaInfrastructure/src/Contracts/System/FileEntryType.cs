/*
 * File-system entry kinds Drive 0, Folder 1 and File 2 for data-contract serialization.
 */
using System.Runtime.Serialization;


namespace CaldeRia.Infrastructure.Contracts.System
{
    [DataContract]
    public enum FileEntryType
    {
        [EnumMember]
        Drive,

        [EnumMember]
        Folder,

        [EnumMember]
        File,
    }
}
