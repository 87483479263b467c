/*
 * Chooses the SSH manager factory. A factory the caller passes in is returned as it is. A
 * cloud-connected miner gets a redirecting factory. Anything else, including a null miner, gets a
 * plain SshManagerFactory.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class ConnectionAbstractionFactorySsh
    {
        public static ISshManagerFactory Create(MinerBase miner, ISshManagerFactory sshManagerFactory = null)
        {
            if (sshManagerFactory != null)
            {
                return sshManagerFactory;
            }

            if (miner != null && miner.CloudConnected)
            {
                return new RedirectSshFactoryRequest(miner);
            }

            return new SshManagerFactory();
        }
    }
}
