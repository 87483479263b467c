using System;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.App.Shared.Services;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Cloud;
using CaldeRia.Infrastructure.Cloud.Auth;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Contracts.Hosts;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Cloud.CloudConnect
{
    /// <summary>
    /// The desktop's cloud connection: signs in to the cloud service (ClientServerConstants.CloudBaseUrl)
    /// with the account of the registration settings and the cloud password, while remote access is
    /// enabled, and hands out that account's API client. Hosts are reached through the miner service
    /// facade, so it holds no host channel and no proxy channel.
    /// </summary>
    public class CloudChannelProvider : IMultiChannelProvider
    {
        private string accessToken;

        public event EventHandler MinerProxyConnected;

        public bool IsCloudProxyConnected => accessToken != null;

        public bool IsCloudConnectEnabled()
        {
            ConfigData config = ObjectContainer.Get<ConfigData>();
            return config.InterfaceSettings.CloudState == CloudState.EnableAll && !string.IsNullOrEmpty(config.RegistrationSettings.Email);
        }

        /// <summary>
        /// Signs in and raises MinerProxyConnected; a refused or unreachable sign-in leaves it
        /// unconnected and GetApiClient null.
        /// </summary>
        public async Task<bool> Connect()
        {
            if (!IsCloudConnectEnabled())
                return false;
            ConfigData config = ObjectContainer.Get<ConfigData>();
            TokenModel token = await new RemoteHostHandler(MinerProxyConstants.GetApiUrl(ClientServerConstants.CloudBaseUrl))
                .GetToken(config.RegistrationSettings.Email, config.InterfaceSettings.CloudPlainPassword).ConfigureAwait(false);
            if (string.IsNullOrEmpty(token?.AccessToken))
            {
                Logger.LogWarning("Cloud connect: sign-in refused for " + config.RegistrationSettings.Email);
                return false;
            }
            accessToken = token.AccessToken;
            Logger.LogMessage("Cloud connect: signed in");
            MinerProxyConnected?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public RemoteHostHandler GetApiClient()
        {
            string token = accessToken;
            return token == null ? null : new RemoteHostHandler(MinerProxyConstants.GetApiUrl(ClientServerConstants.CloudBaseUrl), token);
        }

        public Task<Message> CloudCommandAsync(Message message, int timeoutMs = 0)
        {
            throw new NotSupportedException("The desktop holds no cloud proxy channel.");
        }

        public IChannelProvider GetChannel(Host host)
        {
            return null;
        }

        public bool RemoveChannel(Host host)
        {
            return false;
        }
    }
}
