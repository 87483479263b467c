/*
 * Builds SSH managers on demand, each Create call returning a new SshManager bound to the given
 * server login.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;
using CaldeRia.Infrastructure.Entities;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class SshManagerFactory : ISshManagerFactory
    {
        public SshManagerFactory()
        {
        }

        public ISshManager Create(ServerLogin serverLogin)
        {
            return new SshManager(serverLogin);
        }
    }
}
