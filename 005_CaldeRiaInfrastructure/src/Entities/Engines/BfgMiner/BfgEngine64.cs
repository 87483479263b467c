/*
 * Describes a 64-bit engine that handles SHA256 and Scrypt. It supplies the engine's download and
 * install metadata, and turns on the Scrypt setting when the managed miner uses that algorithm.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Entities.Engines.BfgMiner
{
    public class BfgEngine64 : StandardEngineBase
    {
        public BfgEngine64() {}

        public override EngineInfo GetEngineInfo()
        {
            // A fresh EngineInfo is built on each call. The extract and instance paths name the
            // same folder, so both resolve to one release directory.
            return new EngineInfo
            {
                SupportedAlgorithms = CoinAlgorithm.SHA256 | CoinAlgorithm.Scrypt,
                Name = "BFGMiner master",
                NameDetails = "(4.8.0) 64-bit",
                DownloadZip = "bfgminer484x64.zip",
                DownloadUrl = "http://dev.downloads.example/downloads/miners/bfgminer484x64.zip",
                DownloadSecondaryUrl = "http://sourceforge.net/projects/bfgminer/files/4.8.4/4.8.4-bugfix/bfgminer484x64.zip/download",
                Executable = "bfgminer.exe",
                ExtractPath = @"Release\bfgminer-debug-x64\",
                InstancePath = @"Release\bfgminer-debug-x64\",
            };
        }

        public override void SetSpecificSettings(CgMinerSettingRoot settingsRoot, ManagedMiner miner)
        {
            // Only Scrypt sets the flag. For SHA256 or any other algorithm the setting is left as
            // it was rather than cleared to false.
            if (miner.GetAlgorithm() == CoinAlgorithm.Scrypt)
            {
                settingsRoot.Scrypt = true;
            }
        }
    }
}
