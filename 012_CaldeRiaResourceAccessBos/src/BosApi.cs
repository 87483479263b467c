/*
 * Wraps a miner's gRPC services on port 50051 as async methods for login, status reads,
 * power-target tuning, pool setup, and actions such as reboot, pause and the locate indicator.
 * Each method opens its own MinerChannel to the stored address, builds the matching generated
 * client, and disposes the channel when the call completes, so no connection is shared between
 * calls. Every call except GetToken sends the stored token as an "authorization" metadata header;
 * GetToken reads such a token from the login response headers. Outside the few places that catch
 * RpcException, RPC failures reach the caller as exceptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braiins.Bos.V1;
using Grpc.Core;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.ResourceAccess.Bos
{
    /// <summary>
    /// This API facilitates access to the gRPC API of BOS from ASIC devices.
    /// </summary>
    public class BosApi
    {
        /// <summary>
        /// Miner address handed to every MinerChannel this instance opens.
        /// </summary>
        private string ip;
        /// <summary>
        /// Sent as the authorization header on every call except GetToken; it is set once here and
        /// never refreshed by this class.
        /// </summary>
        private string authToken;

        public BosApi(string ip, string authToken)
        {
            this.ip = ip;
            this.authToken = authToken;
        }

        /// <summary>
        /// Static, so one gate is shared by all instances: the stats dump in GetDetails is
        /// throttled across every miner together, not per miner.
        /// </summary>
        private static TimedBlocker tblock = new TimedBlocker(1);
        
        /// <summary>
        /// Returns an authentication token from miner.
        /// </summary>
        public async Task<string> GetToken(string username, string password)
        {
            // Stays null if the response headers carry no authorization entry; if several carry
            // it, the last one wins.
            string token = null;

            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                AuthenticationService.AuthenticationServiceClient client =
                    new AuthenticationService.AuthenticationServiceClient(hostEndpoint.GetChannel());

                LoginRequest request = new LoginRequest();
                request.Username = username;
                request.Password = password;

                
                // The token comes back as a response header rather than in the LoginResponse body,
                // so only the headers are awaited and the response message itself is never read.
                AsyncUnaryCall<LoginResponse> res = client.LoginAsync(request);
                var headers = await res.ResponseHeadersAsync.ConfigureAwait(false);
                foreach (Metadata.Entry header in headers)
                {
                    // Grpc.Core stores metadata keys in lowercase, so this exact lowercase
                    // comparison matches the header as received.
                    if (header.Key == "authorization")
                    token = header.Value;
                }
            }

            return token;
        }

        /// <summary>
        /// Builds per-call metadata carrying the raw token under "authorization", with no scheme
        /// prefix added.
        /// </summary>
        private Grpc.Core.Metadata GetAuthHeader(string token)
        {
            Grpc.Core.Metadata metadata = new Metadata();
            metadata.Add("authorization", token);
            return metadata;
        }

        /// <summary>
        /// Merges two RPCs into one BosMinerDetails: the MAC address and pause state come from the
        /// details call, then the estimated power comes from the stats call. Fields stay at their
        /// defaults when a response is null. Exceptions from either RPC are not caught here and
        /// reach the caller; only the processing of the stats below is guarded.
        /// </summary>
        public async Task<BosMinerDetails> GetDetails()
        {
            var md = new BosMinerDetails();
            var rd = await GetMinerDetails().ConfigureAwait(false);
            if (rd != null)
            {
                md.MacAddress = rd.MacAddress;
                md.IsPaused = rd.Status == MinerStatus.Paused;
            }

            var rs = await GetMinerStats().ConfigureAwait(false);
            if (rs != null)
            {
                try
                {
                    // Missing power stats at any level yield 0 W instead of throwing.
                    md.EstimatedPowerUsage = (int) (rs.PowerStats?.ApproximatedConsumption?.Watt ?? 0);

                    // The full stats message is logged only when the shared TimedBlocker lets the
                    // call pass; otherwise the XML serialization is skipped entirely.
                    if (tblock.TryPassWithLock())
                    {
                        var rsStr = XmlHelper.SerializeToString(rs);
                        Logger.LogMessage("DETAILS: " + rsStr);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return md;
        }

        /// <summary>
        /// Each stats or details read opens a fresh channel that is disposed after the response
        /// arrives, while the returned response object outlives it.
        /// </summary>
        private async Task<GetMinerStatsResponse> GetMinerStats()
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new MinerService.MinerServiceClient(hostEndpoint.GetChannel());
                var result = await client.GetMinerStatsAsync(new GetMinerStatsRequest(), GetAuthHeader(authToken))
                    .ConfigureAwait(false);
                return result;
            }
        }

        private async Task<GetMinerDetailsResponse> GetMinerDetails()
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new MinerService.MinerServiceClient(hostEndpoint.GetChannel());
                var result = await client.GetMinerDetailsAsync(new GetMinerDetailsRequest(), GetAuthHeader(authToken))
                    .ConfigureAwait(false);
                return result;
            }
        }

        /// <summary>
        /// Sets an absolute target with SaveAndApply and reports true only when the miner echoes
        /// the same wattage, so a target the miner stores with a different value returns false even
        /// though the call itself succeeded.
        /// </summary>
        public async Task<bool> SetPowerTarget(int powerTarget)
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new PerformanceService.PerformanceServiceClient(hostEndpoint.GetChannel());
                var initPower = new SetPowerTargetRequest()
                {
                    PowerTarget = new Power() {Watt = (ulong) powerTarget},
                    SaveAction = SaveAction.SaveAndApply
                };

                var result = await client.SetPowerTargetAsync(initPower, GetAuthHeader(authToken))
                    .ConfigureAwait(false);

                return result.PowerTarget.Watt == (ulong) powerTarget;
            }
        }

        /// <summary>
        /// Tries to lower the target by powerTargetDiff. An OutOfRange RPC error falls back to
        /// pausing mining and returns the pause result. Any other RpcException returns false, while
        /// non-RPC exceptions propagate to the caller.
        /// </summary>
        public async Task<bool> DecrementPowerTargetOrPause(int powerTargetDiff)
        {
            try
            {
                var res = await DecrementPowerTarget(powerTargetDiff).ConfigureAwait(false);
                return res;
            }
            catch (RpcException e)
            {
                if (e.StatusCode == StatusCode.OutOfRange)
                {
                    var pauseRes = await SetSleepMode(true).ConfigureAwait(false);
                    return pauseRes;
                }
            }

            return false;
        }

        /// <summary>
        /// The relative change is saved and applied; success is judged only by the response
        /// containing a PowerTarget, not by its value.
        /// </summary>
        public async Task<bool> DecrementPowerTarget(int powerTargetDiff)
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new PerformanceService.PerformanceServiceClient(hostEndpoint.GetChannel());
                var initPower = new DecrementPowerTargetRequest()
                {
                    PowerTargetDecrement = new Power() {Watt = (ulong) powerTargetDiff},
                    SaveAction = SaveAction.SaveAndApply
                };

                var result = await client.DecrementPowerTargetAsync(initPower, GetAuthHeader(authToken))
                    .ConfigureAwait(false);

                return result.PowerTarget != null;
            }
        }

        /// <summary>
        /// Mirror of DecrementPowerTarget with the same success test; it has no pause or other
        /// fallback on errors.
        /// </summary>
        public async Task<bool> IncrementPowerTarget(int powerTargetDiff)
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new PerformanceService.PerformanceServiceClient(hostEndpoint.GetChannel());
                var initPower = new IncrementPowerTargetRequest()
                {
                    PowerTargetIncrement = new Power() {Watt = (ulong) powerTargetDiff},
                    SaveAction = SaveAction.SaveAndApply
                };

                var result = await client.IncrementPowerTargetAsync(initPower, GetAuthHeader(authToken))
                    .ConfigureAwait(false);

                return result.PowerTarget != null;
            }
        }

        /// <summary>
        /// Restores the miner's default target with SaveAndApply; returns true whenever the call
        /// completes, since failures arrive as exceptions.
        /// </summary>
        public async Task<bool> ResetPowerTarget()
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new PerformanceService.PerformanceServiceClient(hostEndpoint.GetChannel());

                 await client.SetDefaultPowerTargetAsync(new SetDefaultPowerTargetRequest()
                {
                    SaveAction = SaveAction.SaveAndApply
                }, GetAuthHeader(authToken)).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// Replaces the miner's pool setup with one group of up to three pools. It first deletes
        /// every configured group whose Uid is not "stratum", using Save only, then updates the
        /// "stratum" group with SaveAndApply, creating it if the update reports NotFound. The first
        /// pool is always added; the second and third only when both their URL and user are
        /// non-empty.
        /// </summary>
        public async Task<bool> SetupPools(string url1, string user1, string pass1, string url2, string user2, string pass2, string url3, string user3, string pass3)
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new PoolService.PoolServiceClient(hostEndpoint.GetChannel());

                // get pool groups
                var pgRes = await client.GetPoolGroupsAsync(new GetPoolGroupsRequest(),GetAuthHeader(authToken)).ConfigureAwait(false);

                // Set when a removed group is named "Factory"; it decides the new group's name
                // below.
                bool isBaseInitialized = false;

                var mcRes = await GetMinerConfiguration().ConfigureAwait(false);
                // A configuration without pool groups skips removal and goes straight to writing
                // the new group.
                if (mcRes.PoolGroups != null)
                {
                    foreach (var config in mcRes.PoolGroups)
                    {
                        if (config.Uid != "stratum")
                        {
                            if (config.Name == "Factory" )
                                isBaseInitialized = true;

                            try
                            {
                                await client.RemovePoolGroupAsync(new RemovePoolGroupRequest()
                                {
                                    Uid = config.Uid,
                                    SaveAction = SaveAction.Save
                                }, GetAuthHeader(authToken)).ConfigureAwait(false);
                            }
                            catch (Exception)
                            {
                                // ignored as the group already exist or removed
                            }
                        }
                    }
                } 

                PoolGroupConfiguration pgc = new PoolGroupConfiguration();
                // Example: if the miner had a group named Factory that was just removed, the new
                // group is named Stratum; otherwise it takes the name Factory.
                pgc.Name = isBaseInitialized ? "Stratum" : "Factory";
                pgc.Quota = new Quota() {Value = 1};
                // This is the Uid the removal loop above skips, so later runs keep this group and
                // update it in place.
                pgc.Uid = "stratum";


                pgc.Pools.Add(new PoolConfiguration() {Url = url1, User = user1, Password = pass1, Enabled = true});
                // Passwords are not checked; an empty pass2 or pass3 is still sent when the URL
                // and user are present.
                if (!string.IsNullOrEmpty(url2) && !string.IsNullOrEmpty(user2))
                    pgc.Pools.Add(new PoolConfiguration() {Url = url2, User = user2, Password = pass2, Enabled = true});
                if (!string.IsNullOrEmpty(url3) && !string.IsNullOrEmpty(user3))
                    pgc.Pools.Add(new PoolConfiguration() {Url = url3, User = user3, Password = pass3, Enabled = true});

                // Set only on a NotFound reply to the update, and then triggers the create step
                // below.
                bool isExist = false;
                try
                {
                    await client.UpdatePoolGroupAsync(new UpdatePoolGroupRequest()
                    {
                        Group = pgc, SaveAction = SaveAction.SaveAndApply
                    }, GetAuthHeader(authToken)).ConfigureAwait(false);
                }
                catch (RpcException re)
                {
                    // NotFound means no "stratum" group exists yet, so it must be created; other
                    // RPC errors leave the pools unset and report failure.
                    if (re.StatusCode == StatusCode.NotFound)
                    {
                        isExist = true;
                    }
                    else
                        return false;
                }

                if (isExist)
                    try
                    {
                        // The Uid is cleared before creating, so the create request does not carry
                        // the "stratum" Uid used for the update.
                        pgc.Uid = string.Empty;
                        await client.CreatePoolGroupAsync(new CreatePoolGroupRequest()
                            {Group = pgc, SaveAction = SaveAction.SaveAndApply}, GetAuthHeader(authToken)).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        // No pool group was saved.
                        return false;
                    }
            }

            // True once the update or the create succeeded.
            return true;
        }

        /// <summary>
        /// Sends a reboot request; returns true once the call completes, and RPC failures throw
        /// instead of returning false.
        /// </summary>
        public async Task<bool> Reboot()
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new ActionsService.ActionsServiceClient(hostEndpoint.GetChannel());
                await client.RebootAsync(new RebootRequest(), GetAuthHeader(authToken)).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// Turns the locate-device indicator on or off according to isOn; the result is true
        /// whenever no exception is thrown.
        /// </summary>
        public async Task<bool> LedFlash(bool isOn)
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new ActionsService.ActionsServiceClient(hostEndpoint.GetChannel());
                var req = new SetLocateDeviceStatusRequest() {Enable = isOn}; 
                await client.SetLocateDeviceStatusAsync(req, GetAuthHeader(authToken)).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// isSleep true pauses mining and false resumes it; DecrementPowerTargetOrPause relies on
        /// the pause branch.
        /// </summary>
        public async Task<bool> SetSleepMode(bool isSleep)
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new ActionsService.ActionsServiceClient(hostEndpoint.GetChannel());
                if (isSleep)
                    await client.PauseMiningAsync(new PauseMiningRequest(), GetAuthHeader(authToken)).ConfigureAwait(false);
                else
                    await client.ResumeMiningAsync(new ResumeMiningRequest(), GetAuthHeader(authToken)).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>
        /// Reads the default target by resetting to it with Save only, then applies half of it with
        /// SaveAndApply. For example, a default of 3001 W gives 1500 W through integer division.
        /// Returns false when the reset response has no PowerTarget.
        /// </summary>
        public async Task<bool> SetLowPowerMode()
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new PerformanceService.PerformanceServiceClient(hostEndpoint.GetChannel());

                var prof = await client.SetDefaultPowerTargetAsync(new SetDefaultPowerTargetRequest()
                {
                    SaveAction = SaveAction.Save
                }, GetAuthHeader(authToken)).ConfigureAwait(false);

                if (prof?.PowerTarget != null)
                {
                    var newProf = prof.PowerTarget.Watt / 2;
                    var resp = await client.SetPowerTargetAsync(new SetPowerTargetRequest()
                    {
                        PowerTarget = new Power() { Watt = newProf},
                        SaveAction = SaveAction.SaveAndApply
                    }, GetAuthHeader(authToken)).ConfigureAwait(false);
                    // Any non-null response counts as success; unlike SetPowerTarget, the applied
                    // wattage is not compared with the requested one.
                    if (resp != null)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Public read of the full configuration; SetupPools uses its PoolGroups to decide which
        /// groups to remove.
        /// </summary>
        public async Task<GetMinerConfigurationResponse> GetMinerConfiguration()
        {
            using (var hostEndpoint = new MinerChannel(ip, 50051))
            {
                var client = new ConfigurationService.ConfigurationServiceClient(hostEndpoint.GetChannel());
                var result = await client.GetMinerConfigurationAsync(new GetMinerConfigurationRequest(), GetAuthHeader(authToken)).ConfigureAwait(false);
                return result;
            }
        }
    }
}
