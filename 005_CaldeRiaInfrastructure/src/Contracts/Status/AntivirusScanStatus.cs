using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// Result of the firmware's malware scan.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class AntivirusScanStatus
    {
        public bool HasFound { get; set; }
    }
}
