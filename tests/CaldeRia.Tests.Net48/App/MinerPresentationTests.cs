using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Localization;
using CaldeRia.Tests.Coins;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class MinerPresentationTests
    {
        private const string ThreeMiners =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>2</ID><Description>Rig B</Description><Hostname>127.0.0.2</Hostname></ExternalMiner>" +
            "<ExternalMiner><ID>3</ID><Description>Rig C</Description><Hostname>127.0.0.3</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CollectionNextIdentifier><ExternalMinerId>4</ExternalMinerId></CollectionNextIdentifier></ConfigData>";

        [Fact]
        public void StatusOfAnExternalMinerGivesItsTreeTextAndTheDashboardCounts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "presentation-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), ThreeMiners);
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                // Where the start does not register them yet.
                if (ObjectContainer.Get<ISecurityManager>() == null)
                    ObjectContainer.AddSingleton<ISecurityManager>(new SecurityManager());
                if (ObjectContainer.Get<IProfitCalculator>() == null)
                    ObjectContainer.AddSingleton<IProfitCalculator>(new ProfitCalculator());
                var miners = ObjectContainer.Get<IMinerCollection>();

                // Answering its API: mining.
                var answering = miners.GetById(1);
                answering.ControlState = new MinerControlState { State = MinerState.Connected, ApiState = MinerApiState.Connected };
                var status = new MinerPresentation(answering, null).GetStatus(false);
                Assert.Equal(MinerStateModel.Mining, status.State);
                Assert.Equal(LocStr.Mining, status.StatusDisplay);

                // Silent with the ping down: disconnected, and the reason is told.
                var silent = miners.GetById(2);
                silent.ControlState = new MinerControlState { ApiState = MinerApiState.Disconnected, PingState = PingState.Down };
                status = new MinerPresentation(silent, null).GetStatus(false);
                Assert.Equal(MinerStateModel.Disconnected, status.State);
                Assert.Equal(MinerStateExtraModel.PingDown, status.StateExtra);
                Assert.Equal(LocStr.Disconnected + " (" + LocStr.PingDown, status.StatusDisplay);

                // Disabled by the user: shown disabled whatever its API says.
                var disabled = miners.GetById(3);
                disabled.ControlState = new MinerControlState { ApiState = MinerApiState.Connected };
                disabled.Enabled = false;
                Assert.Equal(MinerStateModel.Disabled, new MinerPresentation(disabled, null).GetStatus(false).State);

                // The dashboard counts the running miners, and the disabled one in the total only
                // when the setting says so.
                ObjectContainer.Get<ConfigData>().DashboardSettings.CountDisabledMiners = false;
                var dashboard = new DashboardPresentation(null);
                Assert.Equal(2, dashboard.TotalCount);
                Assert.Equal(2, dashboard.RunningCount);
                ObjectContainer.Get<ConfigData>().DashboardSettings.CountDisabledMiners = true;
                Assert.Equal(3, new DashboardPresentation(null).TotalCount);
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        /// <summary> The web view's speed lines of a rig that reports an average hashrate, with a known 1200 W power usage. </summary>
        private static SpeedInfoModel WebSpeedWithAverageAndPower()
        {
            SpeedInfoModel speed = null;
            CoinProgram.Run(dir =>
            {
                var miner = new ExternalMiner { ID = 1, Enabled = true };
                miner.ControlState.ApiState = MinerApiState.Connected;
                miner.StatusUpdate = new StatusUpdate(1) { MinerStatus = new MinerStatus { KHash5s = 100, KHashAvg = 90 }, DeviceStatusList = new List<DeviceStatus>(), PoolStatusList = new List<PoolStatus>(), ConfigStatus = new ConfigStatus() };
                speed = new MinerPresentation(miner, null).GetSpeed(new CoinInfoModel { PowerUsageValue = 1200 }, true, true);
            });
            return speed;
        }

        [Fact]
        public void WebSpeed_ThePowerLineGoesBelowTheAverageLine()
        {
            var speed = WebSpeedWithAverageAndPower();
            Assert.Equal(StringValue.AvgLower, speed.Line2Ex.Type);
            Assert.Equal(StringValue.PowerWithParameter, speed.Line3Ex.Type);
        }

        [Fact]
        public void WebSpeed_TheAverageLineCarriesTheAverageHashrate()
        {
            var speed = WebSpeedWithAverageAndPower();
            Assert.Equal(new[] { speed.AvgHashrate }, speed.Line2Ex.Values);
        }
    }
}
