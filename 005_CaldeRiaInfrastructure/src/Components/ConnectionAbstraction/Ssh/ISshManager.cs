/*
 * Contract for one SSH session: connect, disconnect, fetch a host log, and set a timeout given as
 * timeoutMs.
 */
namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh
{
    public interface ISshManager
    {
        ISshConnection ConnectPrompt(bool throwException = false);
        void Disconnect();
        string GetHostLog(string logHostname);
        void SetTimeout(int timeoutMs);
    }
}
