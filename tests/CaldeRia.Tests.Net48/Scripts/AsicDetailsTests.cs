using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Scripting.Features;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using Xunit;

namespace CaldeRia.Tests.Scripts
{
    /// <summary> The tuning note scripts keep in an ASIC's user notes. </summary>
    public class AsicDetailsTests
    {
        [Fact]
        public void UpdateNotes_ABetterHashrateRewritesTheNote_AndKeepsItsCustomPartUnderOneLabel()
        {
            var miner = new ExternalMiner { ID = 1, Type = MinerType.Asic, Enabled = true, UserNotes = "prefix:t;key:avghashrate:100freqmhz:500;voltage:13chiptempmax:70;datetime:x;custom:rack 3" };
            miner.ControlState.ApiState = MinerApiState.Connected;
            miner.StatusUpdate = new StatusUpdate(1)
            {
                MinerStatus = new MinerStatus { KHash5s = 110e9 },
                DeviceStatusList = new List<DeviceStatus> { new DeviceStatus { Frequency = 550, Voltage = 13.2 } },
                PoolStatusList = new List<PoolStatus>(), ConfigStatus = new ConfigStatus(), StatsStatus = new StatsStatus(),
                FirmwareStatus = new FirmwareStatus { IsVnishFirmware = true }
            };

            new AsicDetailsProvider().UpdateNotes(new List<IMinerBase> { miner }, "t");

            Assert.StartsWith("prefix:t;key:avghashrate:110freqmhz:550;voltage:13.2chiptempmax:", miner.UserNotes);
            Assert.EndsWith(";custom:rack 3", miner.UserNotes);
        }
    }
}
