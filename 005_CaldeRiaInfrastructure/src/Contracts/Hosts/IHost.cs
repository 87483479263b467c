/*
 * Host contract: settable ID, Enabled and Hostname, plus a description read through a method.
 */
namespace CaldeRia.Infrastructure.Contracts.Hosts
{
    public interface IHost
    {
        int ID { get; set; }
        string GetDescription();
        bool Enabled { get; set; }
        string Hostname { get; set; }
    }
}
