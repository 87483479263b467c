using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using CaldeRia.Infrastructure.Components.Asic;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Platform.Linux;
using GARVARO.Infrastructure;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Batch
{
    /// <summary>
    /// ASIC batch commands run by the agent's executor against stubs/AsicWeb: two Antminers (127.0.0.2, 127.0.0.3)
    /// and a Whatsminer (127.0.0.4), web login root/root on the Antminers and admin/secret on the Whatsminer.
    /// </summary>
    public class AsicBatchTests : IDisposable
    {
        private readonly Process asicWeb;

        public AsicBatchTests()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CaldeRia.sln")))
                dir = dir.Parent;
            string dll = Path.Combine(dir.FullName, "stubs", "AsicWeb", "bin", "Debug", "net10.0", "AsicWeb.dll");
            asicWeb = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" 127.0.0.2=antminer,root,root 127.0.0.3=antminer,root,root 127.0.0.4=whatsminer,admin,secret")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            for (int i = 0; i < 3; i++)
                Assert.StartsWith("AsicWeb", asicWeb.StandardOutput.ReadLine());
            CoreContext.Instance.PrepareServiceMode(new ShutdownToken(), new LinuxPlatform());
        }

        public void Dispose()
        {
            asicWeb.Kill();
            asicWeb.WaitForExit();
        }

        private static ExternalMiner Miner(int id, string host, AsicHardwareType hardware = AsicHardwareType.None)
        {
            return new ExternalMiner { ID = id, Hostname = host + ":4028", AsicHardware = hardware };
        }

        private static AsicBatchExecutor Executor()
        {
            // The agent's own engine context, which resolves the web login from the miner and the settings.
            return new AsicBatchExecutor(ObjectContainer.Get<IEngineContext>());
        }

        private static JObject Conf(string host)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("root:root"));
                return JObject.Parse(client.DownloadString("http://" + host + "/cgi-bin/get_miner_conf.cgi"));
            }
        }

        private static JObject WhatsminerInfo()
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:secret"));
                return (JObject)JObject.Parse(client.UploadString("http://127.0.0.4/api", "{\"cmd\":\"get_miner_info\"}"))["Msg"];
            }
        }

        [Fact]
        public void LedSleepAndProfileReachEachAntminerAndAWrongWebPasswordFailsOnlyItsMiner()
        {
            var wrongLogin = Miner(12, "127.0.0.3");
            wrongLogin.UseCustomWebCredentials = true;
            wrongLogin.WebUsername = "root";
            wrongLogin.WebPlainPassword = "admin";
            var miners = new List<MinerBase> { Miner(11, "127.0.0.2"), wrongLogin };

            BatchResult led = Executor().Run(new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.LedFlash, Value = true, RequestId = "r1" }, miners);
            BatchResult sleep = Executor().Run(new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.SleepMode, Value = true }, miners);
            var tuning = new BatchAntminerTuningCommand { ProfileId = 5, TargetTemp = 70, UpdateParamList = new List<AmfParamType> { AmfParamType.ProfileId, AmfParamType.V3_TargetTemp } };
            BatchResult profile = Executor().Run(tuning, new List<MinerBase> { miners[0] });

            Assert.Equal("r1", led.RequestId);
            Assert.Equal(new[] { ResultCode.Success, ResultCode.AuthFailure }, led.ResultList.ConvertAll(r => r.ResultCode));
            Assert.Equal(new[] { 11, 12 }, led.ResultList.ConvertAll(r => r.MinerId));
            Assert.Equal("127.0.0.3", led.ResultList[1].Hostname);
            Assert.Equal(new[] { ResultCode.Success, ResultCode.AuthFailure }, sleep.ResultList.ConvertAll(r => r.ResultCode));
            Assert.Equal(ResultCode.Success, profile.ResultList[0].ResultCode);
            JObject changed = Conf("127.0.0.2"), untouched = Conf("127.0.0.3");
            Assert.True((bool)changed["blink"]);
            Assert.Equal(1, (int)changed["miner-mode"]);
            Assert.Equal(5, (int)changed["ProfileId"]);
            Assert.Equal(70, (int)changed["TargetTemp"]);
            Assert.False((bool)untouched["blink"]);
            Assert.Equal(0, (int)untouched["miner-mode"]);
        }

        [Fact]
        public void WhatsminerConfigureSendsOnlyFlaggedSettingsAndStopsAtARefusedOne()
        {
            var whatsminer = Miner(21, "127.0.0.4", AsicHardwareType.Whatsminer);
            whatsminer.UseCustomWebCredentials = true;
            whatsminer.WebUsername = "admin";
            whatsminer.WebPlainPassword = "secret";
            var miners = new List<MinerBase> { whatsminer, Miner(22, "127.0.0.2") };

            BatchResult configured = Executor().Run(new BatchWhatsminerConfigureCommand { UpdatePowerMode = true, PowerMode = AsicWorkMode.Low, UpdateFastReboot = true, FastReboot = true, PowerPercent = 50 }, miners);
            BatchResult refused = Executor().Run(new BatchWhatsminerConfigureCommand { UpdatePowerPercent = true, PowerPercent = 150, UpdatePowerMode = true, PowerMode = AsicWorkMode.High }, miners);
            BatchResult nothing = Executor().Run(new BatchWhatsminerConfigureCommand(), miners);

            // An Antminer is not configured as a Whatsminer.
            Assert.Equal(new[] { ResultCode.Success, ResultCode.NotSupported }, configured.ResultList.ConvertAll(r => r.ResultCode));
            Assert.Equal(ResultCode.ExecutionFailure, refused.ResultList[0].ResultCode);
            Assert.Equal(ResultCode.InvalidParameter, nothing.ResultList[0].ResultCode);
            var info = WhatsminerInfo();
            Assert.Equal("low", (string)info["power_mode"]);
            Assert.True((bool)info["fast_boot"]);
            Assert.Equal(100, (int)info["power_pct"]);
        }

        [Fact]
        public void ATuningParameterWithoutAValueAndAnUnreachableMinerAreReportedPerMiner()
        {
            var tuning = new BatchAntminerTuningCommand { UpdateParamList = new List<AmfParamType> { AmfParamType.Freq } };
            BatchResult invalid = Executor().Run(tuning, new List<MinerBase> { Miner(31, "127.0.0.2") });
            BatchResult unreachable = Executor().Run(new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.LedFlash, Value = true }, new List<MinerBase> { Miner(32, "127.0.0.9"), Miner(33, "127.0.0.2") });

            Assert.Equal(ResultCode.InvalidParameter, invalid.ResultList[0].ResultCode);
            Assert.Equal("Freq", invalid.ResultList[0].Data);
            Assert.Equal(new[] { ResultCode.ConnectionFailure, ResultCode.Success }, unreachable.ResultList.ConvertAll(r => r.ResultCode));
        }
    }
}
