using System;
using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.SimpleApi;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// The cgminer-style API: JSON commands over a TCP socket (summary, pools, devs, privileged, quit), read
    /// into the simple API model and from there into the status update.
    /// </summary>
    public class CgminerApiProcessor : IApiProcessor
    {
        private readonly SocketCommandSender sender;

        public CgminerApiProcessor(IApiSocketSettingsProvider settingsProvider)
        {
            sender = new SocketCommandSender(settingsProvider, MinerBase.DefaultApiPortNumber);
        }

        public void ProcessMiner(MinerBase miner, StatusUpdate status)
        {
            JObject summary = Query(miner, "summary");
            if (summary == null)
            {
                miner.SetControlApiState(MinerApiState.Disconnected, "No answer from the miner's API");
                return;
            }

            var api = new ApiIntegration();
            JObject total = First(summary, "SUMMARY");
            api.SetMinerStatus(new MinerStatusApi
            {
                SecondsSinceStart = (int?)total?["Elapsed"] ?? 0,
                HashrateCurrent = ToHashrate(total?["MHS 5s"]),
                HashrateAvg = ToHashrate(total?["MHS av"]),
                Accepted = (long?)total?["Accepted"] ?? 0,
                Rejected = (long?)total?["Rejected"] ?? 0,
                HwErrors = (int?)total?["Hardware Errors"] ?? 0
            });

            JObject devs = Query(miner, "devs");
            foreach (JObject dev in Items(devs, "DEVS"))
            {
                api.AddDevice(new DeviceStatusApi
                {
                    Type = dev["GPU"] != null ? DeviceType.Gpu : dev["PGA"] != null ? DeviceType.Fpga : DeviceType.Asic,
                    DeviceId = (int?)(dev["GPU"] ?? dev["PGA"] ?? dev["ASC"]) ?? 0,
                    Name = (string)dev["Name"],
                    State = (string)dev["Enabled"] == "N" ? DeviceState.Disabled : (string)dev["Status"] == "Dead" ? DeviceState.Dead : (string)dev["Status"] == "Sick" ? DeviceState.Sick : DeviceState.Enabled,
                    Temperature = (int)((double?)dev["Temperature"] ?? 0),
                    HashrateCurrent = ToHashrate(dev["MHS 5s"] ?? dev["MHS av"]),
                    HashrateAvg = ToHashrate(dev["MHS av"]),
                    Accepted = (int?)dev["Accepted"] ?? 0,
                    Rejected = (int?)dev["Rejected"] ?? 0,
                    HwErrors = (int?)dev["Hardware Errors"] ?? 0
                });
            }

            JObject pools = Query(miner, "pools");
            api.SupportsMultiplePools = true;
            foreach (JObject pool in Items(pools, "POOLS"))
            {
                api.AddPool(new PoolStatusApi
                {
                    Url = (string)pool["URL"],
                    Worker = (string)pool["User"],
                    IsEnabled = (string)pool["Status"] == "Alive",
                    Accepted = (long?)pool["Accepted"] ?? 0,
                    Rejected = (long?)pool["Rejected"] ?? 0
                });
            }

            var manager = ObjectContainer.Get<IEngineContext>().CreateApiIntegrationManager(api, miner);
            manager.UpdateStatus(ref status);
            // The API answers its privileged command with success when it lets this client change the miner (restart, pools).
            status.Privileged = (string)First(Query(miner, "privileged"), "STATUS")?["STATUS"] == "S";
            miner.SetControlApiState(MinerApiState.Connected);
            miner.LastApiSuccessUtc = DateTime.UtcNow;
        }

        public ApiResult ExecuteNonQuery(MinerBase miner, ApiCommand command, string deviceId, ApiRequestSettings requestSettings)
        {
            // The API's own word for shutting the miner down is "quit".
            string word = command == ApiCommand.shutdown ? "quit" : command.ToString();
            JObject reply = Query(miner, word);
            return new ApiResult { IsSuccess = (string)First(reply, "STATUS")?["STATUS"] == "S" };
        }

        public string SendRequest(MinerBase miner, string requestCommand, string deviceId)
        {
            return sender.ExecuteRequest(miner, requestCommand);
        }

        public bool TestMiner(MinerBase miner, string hostname)
        {
            return Parse(sender.ExecuteRequest(hostname, Command("summary"), false, 0, miner)) != null;
        }

        public ControllerScanResult ScanMiner(string ipV4Address, int port)
        {
            return Parse(sender.ExecuteRequest(ipV4Address + ":" + port, Command("version"))) != null ? new ControllerScanResult() : null;
        }

        private JObject Query(MinerBase miner, string command)
        {
            return Parse(sender.ExecuteRequest(miner, Command(command)));
        }

        private static string Command(string command)
        {
            return new JObject { ["command"] = command }.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Null for no answer or one that is not JSON; the API ends its answer with a NUL.
        /// </summary>
        private static JObject Parse(string reply)
        {
            if (string.IsNullOrEmpty(reply))
            {
                return null;
            }
            try
            {
                return JObject.Parse(reply.TrimEnd('\0'));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static JObject First(JObject reply, string section)
        {
            return (reply?[section] as JArray)?.Count > 0 ? reply[section][0] as JObject : null;
        }

        private static JArray Items(JObject reply, string section)
        {
            return reply?[section] as JArray ?? new JArray();
        }

        /// <summary>
        /// The API reports MH/s; the simple API model takes H/s.
        /// </summary>
        private static double ToHashrate(JToken mhs)
        {
            return ((double?)mhs ?? 0) * 1000000;
        }
    }
}
