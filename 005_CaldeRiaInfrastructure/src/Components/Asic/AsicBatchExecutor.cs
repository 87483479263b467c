namespace CaldeRia.Infrastructure.Components.Asic
{
    using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
    using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;
    using CaldeRia.Infrastructure.Contracts;
    using CaldeRia.Infrastructure.Contracts.ASIC;
    using CaldeRia.Infrastructure.Contracts.Commands;
    using CaldeRia.Infrastructure.Contracts.Commands.Batch;
    using CaldeRia.Infrastructure.Contracts.Miner;
    using CaldeRia.Infrastructure.Engines.Common;
    using CaldeRia.Infrastructure.Entities;
    using GARVARO.Infrastructure;
    using GARVARO.Infrastructure.Utils;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Threading;
#if NET
    using CaldeRia.Infrastructure.Contracts.ASIC.AsicTuning;
    using CaldeRia.ResourceAccess.Bos;
    using System.Threading.Tasks;
#endif

    /// <summary>
    /// Runs a batch command on each ASIC miner it is given, one after the other, through the connection abstraction:
    /// web commands over the miner's web interface (direct, or relayed for cloud-connected miners), SSH commands
    /// through the SSH manager the miner gets. The credentials come from the engine context: the command's own, else
    /// the miner's, else the defaults. Each miner gets one result, so one failing miner does not stop the others.
    /// Braiins OS miners are controlled over their gRPC API instead, which only the agent's build carries.
    /// </summary>
    public class AsicBatchExecutor
    {
        private const int WebTimeoutMs = 10000;

        private readonly IEngineContext _context;
        private readonly Func<MinerBase, ISshManagerFactory> _sshManagerFactory;

        /// <summary>
        /// sshManagerFactory gives the SSH factory for a miner; without it only cloud-connected miners can be
        /// reached over SSH.
        /// </summary>
        public AsicBatchExecutor(IEngineContext context, Func<MinerBase, ISshManagerFactory> sshManagerFactory = null)
        {
            _context = context;
            _sshManagerFactory = sshManagerFactory;
        }

        public BatchResult Run(BatchMinerCommand command, List<MinerBase> minerList)
        {
            var batchResult = new BatchResult { RequestId = command.RequestId, ResultList = new List<BatchMinerResult>() };
            for (int i = 0; i < minerList.Count; i++)
            {
                if (i > 0 && command.WaitTimePerMiner > 0)
                    Thread.Sleep(command.WaitTimePerMiner);

                MinerBase miner = minerList[i];
                ResultWithCode<string> result;
                try
                {
                    result = RunOne(command, miner);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, null, false, true);
                    result = new ResultWithCode<string>(ResultCode.GeneralFailure, ex.Message);
                }
                Logger.LogMessage("Batch " + command.BatchMinerCommandType + " on " + miner.GetHostname() + ": " + result.ResultCode);
                batchResult.ResultList.Add(new BatchMinerResult
                {
                    Hostname = miner.GetHostname(),
                    ResultCode = result.ResultCode,
                    Data = result.Data,
                    BatchMinerCommandType = command.BatchMinerCommandType,
                    MinerId = miner.ID
                });
            }
            return batchResult;
        }

        private ResultWithCode<string> RunOne(BatchMinerCommand command, MinerBase miner)
        {
            bool isWhatsminer = (miner as ExternalMiner)?.AsicHardware == AsicHardwareType.Whatsminer;
            bool isBos = (miner as ExternalMiner)?.AsicHardware == AsicHardwareType.BraiinsOsPlus;
            switch (command)
            {
#if NET
                case BatchAsicTuningCommand tuning when isBos && tuning.BosTuning != null:
                    return RunBos(miner, tuning.Username, tuning.Password, api => RunBosTuning(api, tuning.BosTuning));
                case BatchAmfPropertyCommand property when isBos:
                    return RunBosProperty(miner, property);
                case BatchRebootWebCommand reboot when isBos:
                    return RunBos(miner, reboot.Username, reboot.Password, api => api.Reboot());
#endif
                case BatchSshCommand ssh:
                    return RunSsh(miner, ssh.CustomHostname, ssh.Username, ssh.Password, ssh.Commands, ssh.AsSingleCommand);
                case BatchSshRequestFile file:
                    return RunSsh(miner, null, null, null, "cat '" + file.Filename.Replace("'", "'\\''") + "'", true);
                case BatchWhatsminerConfigureCommand whatsminer when isWhatsminer:
                    return RunWhatsminerConfigure(miner, whatsminer);
                case BatchAmfPropertyCommand property when !isWhatsminer:
                    return RunAntminerProperty(miner, property);
                case BatchAntminerTuningCommand tuning when !isWhatsminer:
                    return RunAntminerTuning(miner, tuning);
            }
            return new ResultWithCode<string>(ResultCode.NotSupported);
        }

        private ResultWithCode<string> RunAntminerProperty(MinerBase miner, BatchAmfPropertyCommand command)
        {
            var settings = new JObject();
            switch (command.PropertyType)
            {
                case AntminerWebPropertyType.LedFlash:
                    return PostAntminer(miner, command, "/cgi-bin/blink.cgi", new JObject { ["blink"] = command.Value });
                case AntminerWebPropertyType.SleepMode:
                    settings["miner-mode"] = command.Value ? 1 : 0;
                    break;
                case AntminerWebPropertyType.Power:
                    // True is the normal power mode, false the low one.
                    settings["power-mode"] = command.Value ? "normal" : "low";
                    break;
                case AntminerWebPropertyType.Temperature:
                    settings["temp-low"] = command.Value;
                    break;
                default:
                    return new ResultWithCode<string>(ResultCode.NotSupported);
            }
            return PostAntminer(miner, command, "/cgi-bin/set_miner_conf.cgi", settings);
        }

        /// <summary>
        /// Only the parameters in UpdateParamList are sent, each under its name with the command's value of the
        /// same name (the V3_ parameters without their prefix); one without such a value makes the command invalid.
        /// </summary>
        private ResultWithCode<string> RunAntminerTuning(MinerBase miner, BatchAntminerTuningCommand command)
        {
            var settings = new JObject();
            foreach (AmfParamType param in command.UpdateParamList)
            {
                string name = param.ToString().Replace("V3_", "");
                var property = typeof(BatchAntminerTuningCommand).GetProperty(name);
                if (property == null)
                    return new ResultWithCode<string>(ResultCode.InvalidParameter, name);
                settings[name] = JToken.FromObject(property.GetValue(command));
            }
            if (settings.Count == 0)
                return new ResultWithCode<string>(ResultCode.InvalidParameter);
            return PostAntminer(miner, command, "/cgi-bin/set_miner_conf.cgi", settings);
        }

        private ResultWithCode<string> PostAntminer(MinerBase miner, ICommandCredentials credentials, string path, JObject body)
        {
            ResultWithCode<string> result = Post(miner, credentials.Username, credentials.Password, path, body);
            if (result.IsSuccess && (string)JObject.Parse(result.Data)["stats"] != "success")
                result.ResultCode = ResultCode.ExecutionFailure;
            return result;
        }

        /// <summary>
        /// Each setting with its Update flag set is one command; the first refused one ends the run.
        /// </summary>
        private ResultWithCode<string> RunWhatsminerConfigure(MinerBase miner, BatchWhatsminerConfigureCommand command)
        {
            var commands = new List<JObject>();
            if (command.UpdateTargetFreq)
                commands.Add(new JObject { ["cmd"] = "set_target_freq", ["percent"] = command.TargetFreq.ToString() });
            if (command.UpdatePowerPercent)
                commands.Add(new JObject { ["cmd"] = "set_power_pct", ["percent"] = command.PowerPercent.ToString() });
            if (command.UpdateFastReboot)
                commands.Add(new JObject { ["cmd"] = command.FastReboot ? "enable_btminer_fast_boot" : "disable_btminer_fast_boot" });
            if (command.UpdatePowerMode)
            {
                if (command.PowerMode == AsicWorkMode.Sleep)
                    return new ResultWithCode<string>(ResultCode.InvalidParameter);
                commands.Add(new JObject { ["cmd"] = command.PowerMode == AsicWorkMode.Low ? "set_low_power" : command.PowerMode == AsicWorkMode.High ? "set_high_power" : "set_normal_power" });
            }
            if (commands.Count == 0)
                return new ResultWithCode<string>(ResultCode.InvalidParameter);

            ResultWithCode<string> result = null;
            foreach (JObject body in commands)
            {
                result = Post(miner, null, null, "/api", body);
                if (!result.IsSuccess)
                    break;
                if ((string)JObject.Parse(result.Data)["STATUS"] != "S")
                {
                    result.ResultCode = ResultCode.ExecutionFailure;
                    break;
                }
            }
            return result;
        }

        private ResultWithCode<string> Post(MinerBase miner, string username, string password, string path, JObject body)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://" + miner.GetHostname() + path);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Timeout = WebTimeoutMs;
            // The relay passes the credentials on; a direct request sends them with the first try.
            var credential = new NetworkCredential(_context.GetEffectiveWebUsername(username, miner), _context.GetEffectiveWebPassword(password, miner));
            request.Credentials = credential;
            request.Headers[HttpRequestHeader.Authorization] = NetHelper.GetHttpBasicAuthValue(credential.UserName, credential.Password);
            try
            {
                string response = ConnectionAbstractionFactory.CreateHttpWebRequest(miner, request, false, true)
                    .GetResponseString(Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None)));
                if (response == null)
                    return new ResultWithCode<string>(ResultCode.ConnectionFailure);
                return new ResultWithCode<string>(ResultCode.Success, response);
            }
            catch (WebException ex)
            {
                var status = (ex.Response as HttpWebResponse)?.StatusCode;
                if (status == HttpStatusCode.Unauthorized)
                    return new ResultWithCode<string>(ResultCode.AuthFailure, ex.Message);
                return new ResultWithCode<string>(status == null ? ResultCode.ConnectionFailure : ResultCode.ExecutionFailure, ex.Message);
            }
        }

#if NET
        /// <summary>
        /// A target power is set as it is; a decrement lowers the current target, and with FallbackToPause pauses
        /// mining when the target would drop below the miner's least.
        /// </summary>
        private static Task<bool> RunBosTuning(BosApi api, BosTuning tuning)
        {
            if (!tuning.UseDecrementPower)
                return api.SetPowerTarget(tuning.TargetPower);
            return tuning.FallbackToPause ? api.DecrementPowerTargetOrPause(tuning.DecrementPower) : api.DecrementPowerTarget(tuning.DecrementPower);
        }

        private ResultWithCode<string> RunBosProperty(MinerBase miner, BatchAmfPropertyCommand command)
        {
            switch (command.PropertyType)
            {
                case AntminerWebPropertyType.LedFlash:
                    return RunBos(miner, command.Username, command.Password, api => api.LedFlash(command.Value));
                case AntminerWebPropertyType.SleepMode:
                    return RunBos(miner, command.Username, command.Password, api => api.SetSleepMode(command.Value));
                case AntminerWebPropertyType.Power:
                    // True is the normal power mode (the default target), false the low one (half of it).
                    return RunBos(miner, command.Username, command.Password, api => command.Value ? api.ResetPowerTarget() : api.SetLowPowerMode());
            }
            return new ResultWithCode<string>(ResultCode.NotSupported);
        }

        /// <summary>
        /// Logs in with the web login (the miner's API takes the same one) and runs the action with the token it
        /// gives. No token (a refused login, or no answer to it) is an AuthFailure; a miner lost after the login a
        /// ConnectionFailure.
        /// </summary>
        private ResultWithCode<string> RunBos(MinerBase miner, string username, string password, Func<BosApi, Task<bool>> action)
        {
            string ip = miner.GetHostname();
            try
            {
                string token = new BosApi(ip, null).GetToken(_context.GetEffectiveWebUsername(username, miner), _context.GetEffectiveWebPassword(password, miner)).GetAwaiter().GetResult();
                if (string.IsNullOrEmpty(token))
                    return new ResultWithCode<string>(ResultCode.AuthFailure);
                bool done = action(new BosApi(ip, token)).GetAwaiter().GetResult();
                return new ResultWithCode<string>(done ? ResultCode.Success : ResultCode.ExecutionFailure);
            }
            catch (Grpc.Core.RpcException ex)
            {
                var code = ex.StatusCode == Grpc.Core.StatusCode.Unauthenticated ? ResultCode.AuthFailure
                    : ex.StatusCode == Grpc.Core.StatusCode.Unavailable ? ResultCode.ConnectionFailure : ResultCode.ExecutionFailure;
                return new ResultWithCode<string>(code, ex.Status.Detail);
            }
        }
#endif

        /// <summary>
        /// The result code is the last stage reached (Done when every command ran) and the data the output of the
        /// last command; commands are sent one per line, or as one.
        /// </summary>
        private ResultWithCode<string> RunSsh(MinerBase miner, string customHostname, string username, string password, string commands, bool asSingleCommand)
        {
            ISshManagerFactory factory = miner.CloudConnected ? new RedirectSshFactoryRequest(miner) : _sshManagerFactory?.Invoke(miner);
            if (factory == null)
                return new ResultWithCode<string>(ResultCode.NotSupported);

            var serverLogin = new ServerLogin(string.IsNullOrEmpty(customHostname) ? miner.GetSshHostname() : customHostname,
                _context.GetEffectiveUsername(username, miner), _context.GetEffectivePassword(password, miner), _context.GetSshConnectionTimeout());
            ISshManager manager = factory.Create(serverLogin);
            ISshConnection connection = manager.ConnectPrompt();
            var result = new ResultWithCode<string>(connection.Result);
            try
            {
                if (connection.IsSuccess)
                {
                    result.ResultCode = ResultCode.SendingCommands;
                    string[] commandList = asSingleCommand ? new[] { commands } : commands.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in commandList)
                        result.Data = connection.SshScript.ExecuteAndRead(line, true);
                    result.ResultCode = ResultCode.Done;
                }
            }
            catch (Exception ex)
            {
                // The stage stays at SendingCommands.
                Logger.LogException(ex, true, null, false, true);
            }
            manager.Disconnect();
            return result;
        }
    }
}
