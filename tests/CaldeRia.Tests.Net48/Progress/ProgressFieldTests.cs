using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Intelligence.ProgressField;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Progress
{
    public class ProgressFieldTests
    {
        /// <summary> One rig; its settings turn on three custom lines, the second one misspelt. </summary>
        private const string OneRigWithCustomLines =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
            "<ExternalMiner><ID>1</ID><Description>Rig A</Description><Hostname>127.0.0.1</Hostname></ExternalMiner>" +
            "</ExternalMinerList></MinerSettings><CustomProgressField>" +
            "<UseLine1>true</UseLine1><UseLine2>true</UseLine2><UseLine3>true</UseLine3>" +
            "<Line1>return miningHelper.GetAsicDescription() + \" on \" + miningHelper.GetMainPoolStatus().Url + \" A:\" + status.Accepted + \" dead:\" + miningHelper.GetDeadDeviceCount();</Line1>" +
            "<Line2>return status.Acepted.ToString();</Line2>" +
            "<Line3>return \"last API \" + (miningHelper.GetLastRunningSeconds() / 60) + \" min ago\";</Line3>" +
            "</CustomProgressField></ConfigData>";

        /// <summary>
        /// The miner view's progress text of a rig with a status, from the user's lines in the settings, as the desktop
        /// start joins them; the misspelt line gives an empty line and leaves the others alone.
        /// </summary>
        [Fact]
        public void CustomLinesAreComputedFromTheMinersStatus()
        {
            string dir = Path.Combine(Path.GetTempPath(), "progress-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), OneRigWithCustomLines);
            ObjectContainer.Reset();
            ConfigData shown = null;
            CustomProgressField shownLines = null;
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                // The miner views keep the settings of the first start in the process; the lines read here go there too.
                shown = (ConfigData)typeof(MinerPresentation).GetField("config", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                shownLines = shown.CustomProgressField;
                shown.CustomProgressField = ObjectContainer.Get<ConfigData>().CustomProgressField;
                var rig = ObjectContainer.Get<IMinerCollection>().GetById(1);
                var pool = new PoolStatus { RuntimeId = 0, Url = "stratum+tcp://pool.test:3333", State = PoolState.Enabled, Priority = 0 };
                rig.ControlState = new MinerControlState { State = MinerState.Connected, ApiState = MinerApiState.Connected };
                rig.StatusUpdate = new StatusUpdate(1)
                {
                    MinerStatus = new MinerStatus { Accepted = 42 },
                    DeviceStatusList = new List<DeviceStatus> { new DeviceStatus { State = DeviceState.Enabled }, new DeviceStatus { State = DeviceState.Dead } },
                    PoolStatusList = new List<PoolStatus> { new PoolStatus { RuntimeId = 1, Url = "stratum+tcp://backup.test:3333" }, pool },
                    ConfigStatus = new ConfigStatus(),
                    StatsStatus = new StatsStatus { Type = "Antminer S9" },
                };
                // The pool the rig is taken to mine on, and its last API answer.
                rig.PrimaryAssumePool = new SinglePool(pool, rig.ID);
                rig.LastApiSuccessUtc = DateTime.UtcNow.AddSeconds(-130);

                var progress = new MinerPresentation(rig, null).GetProgress();

                Assert.True(progress.IsCustomLine1);
                Assert.Equal("Antminer S9 on stratum+tcp://pool.test:3333 A:42 dead:1", progress.Line1);
                Assert.Equal(string.Empty, progress.Line2);
                Assert.Equal("last API 2 min ago", progress.Line3);
            }
            finally
            {
                if (shown != null)
                    shown.CustomProgressField = shownLines;
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        /// <summary> Checking a line that does not compile gives the compiler's error, under the prompt to check it. </summary>
        [Fact]
        public void ALineThatDoesNotCompileGivesItsError()
        {
            string message = new ProgressFieldManager().Validate("return status.Acepted.ToString();");

            Assert.StartsWith(Loc.GetStringColonNewLine(LocKey.PleaseConfirmScriptBelow), message);
            Assert.Contains("Acepted", message);
        }
    }
}
