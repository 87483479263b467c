/*
 * Contract for an SSH connection's outcome: a settable ResultCode, its script handle and a success
 * flag.
 */
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh
{
    public interface ISshConnection
    {
        ResultCode Result { get; set; }
        ISshScript SshScript { get; set; }
        bool IsSuccess { get; }
    }
}
