namespace CaldeRia.Infrastructure
{
    /// <summary>
    /// Log texts of the older engine manager.
    /// </summary>
    internal static class OldStrings
    {
        public const string MinerEngineManager_LoadEngineInfo_Loaded_Definition_File_V___0__ = "Loaded definition file V{0} ({1})";

        public const string MinerEngineManager_LoadEngineInfo_Failed_to_load_miners_from_file = "Failed to load miners from file ";
    }
}
