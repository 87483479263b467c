using System;
using System.Net;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Cloud.Auth;
using CaldeRia.Infrastructure.Cloud.Remote;
using CaldeRia.Infrastructure.Contracts;
using Newtonsoft.Json;
using GARVARO.Infrastructure.Network;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Cloud.Client
{
    /// <summary>
    /// Registers this machine with the cloud service and checks or revokes tokens, using the
    /// default endpoint unless an override base URL is given.
    /// </summary>
    public class CloudConnectSetup
    {
        private readonly string overrideApiUrl;

        public CloudConnectSetup(string overrideApiUrl=null)
        {
            this.overrideApiUrl = overrideApiUrl;
        }

        public RemoteHostInfoModel GetSystemInfo()
        {
            return new RemoteHostInfoModel()
            {
                Hostname = Environment.MachineName,
                Macaddr = MacAddressHelper.GetPrimary(),
                Ipaddr = PrimaryIpHelper.GetPrimaryIp().Ip
            };
        }

        /// <summary>
        /// isCredentials picks email/password login; otherwise securityToken is used. Never throws:
        /// failures come back as a result code with an empty Data.
        /// </summary>
        public async Task<ResultWithCode<CloudSetupResponse>> SetupToken(bool isCredentials, string email, string password, string securityToken, string description=null)
        {
            // The result code starts as NetworkError and moves to OK only after the token fields
            // are copied, so any exception leaves a failure code.
            ResultWithCode<CloudSetupResponse> result = new ResultWithCode<CloudSetupResponse>( ResultCode.GeneralError , null);
            result.Data = new CloudSetupResponse();

            result.ResultCode = ResultCode.NetworkError;
            try
            {
                string apiUrl = MinerProxyConstants.GetApiUrl( this.overrideApiUrl );
                RemoteHostHandler handler = new RemoteHostHandler(apiUrl, null);

                GARVARO.Infrastructure.Logger.LogMessage("Setup system info");
                var hostInfo = this.GetSystemInfo();
                hostInfo.Description = description;

                GARVARO.Infrastructure.Logger.LogMessage("CreateRemoteAgentToken using apiUrl=" + apiUrl + " isCredentials=" + isCredentials.ToString() );

                TokenModel tokenInfo = null;

                if (isCredentials)
                {
                    tokenInfo = await handler.CreateRemoteAgentToken(email, password, hostInfo)
                                            .ConfigureAwait(false);
                }
                else
                {
                    tokenInfo = await handler.CreateRemoteAgentToken(securityToken, hostInfo)
                                            .ConfigureAwait(false);
                }

                // A failure while building the log line must not abort setup, so it is caught here
                // on its own.
                try
                {
                    // Only CloudId is logged; the access token is kept out of the log.
                    GARVARO.Infrastructure.Logger.LogMessage(Environment.NewLine + "tokenInfo=" + JsonConvert.SerializeObject(new { tokenInfo.CloudId }) + Environment.NewLine);
                }
                catch
                {
                    GARVARO.Infrastructure.Logger.LogMessage("Cannot serialize tokenInfo");
                }

                // A null tokenInfo throws here and is reported as NetworkError by the outer catch.
                result.Data.PlainCloudToken = tokenInfo.AccessToken;
                result.Data.CloudId = tokenInfo.CloudId;

                GARVARO.Infrastructure.Logger.LogMessage("CreateRemoteAgentToken is successfull returned tokenInfo.CloudId=" + tokenInfo.CloudId + " isCredentials=" );

                result.ResultCode = ResultCode.OK;
            }
            catch (HttpResponseException e1)
            {
                GARVARO.Infrastructure.Logger.LogException(e1);
                // Only a 401 becomes Unauthorized; every other HTTP status stays NetworkError.
                if (e1.Status == HttpStatusCode.Unauthorized)
                {
                    result.ResultCode = ResultCode.Unauthorized;

                }
            }
            catch (Exception exp )
            {
                GARVARO.Infrastructure.Logger.LogException(exp );
            }

            return result;

        }

        /// <summary>
        /// True only when the service maps the token to a non-empty CloudId; a null mapping counts
        /// as invalid.
        /// </summary>
        public async Task<Boolean> IsValidToken(string cloudToken)
        {
            RemoteHostHandler remoteAccess = new RemoteHostHandler(MinerProxyConstants.GetApiUrl(this.overrideApiUrl), null);
            var mapping = await remoteAccess.GetTokenInfo(cloudToken);
            if ( ! string.IsNullOrEmpty( mapping?.CloudId ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Errors are swallowed, so callers cannot tell whether the host was removed.
        /// </summary>
        public async Task RemoveToken(string cloudId, string cloudToken)
        {
            RemoteHostHandler remoteAccess = new RemoteHostHandler(MinerProxyConstants.GetApiUrl(this.overrideApiUrl), cloudToken);
            try
            {
                await remoteAccess.RemoveHosts(new System.Collections.Generic.List<string>() { cloudId } );
            }
            catch (Exception)
            {
            }
        }

        public class CloudSetupResponse
        {
            public string PlainCloudToken { get; set; }

            public string CloudId { get; set; }
        }
    }
}
