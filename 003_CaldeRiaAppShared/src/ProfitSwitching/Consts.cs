namespace CaldeRia.App.Shared.ProfitSwitching
{
    /// <summary>
    /// Names the predefined profit profiles give their engines (the engine type of a
    /// ProfitEngineSettings).
    /// </summary>
    public static class Consts
    {
        public static class ProfitSwitching
        {
            public static class Engines
            {
                public const string Claymore = "Claymore";
                public const string AmdGpuPro = "AmdGpuPro";
                public const string NvidiaGpu = "NvidiaGpu";
                public const string MinerGate = "MinerGate";
                public const string CpuMiner = "CpuMiner";
            }
        }
    }
}
