namespace CaldeRia.Service.Contracts.ServiceContracts
{
    /// <summary>
    /// A remote host's system service as a channel offers it; nothing calls a member of it yet.
    /// </summary>
    public interface ISystemService
    {
    }
}
