namespace CaldeRia.Infrastructure.Components
{
    /// <summary>
    /// Engine types of the mining software built into ASIC firmwares.
    /// </summary>
    public static class SoftwareNames
    {
        public const string Auradine = "Auradine";
        public const string BitfuryPopTemp = "BitfuryPopTemp";
        public const string BraiinsOsPlus = "BraiinsOsPlus";
        public const string EbangEbit = "EbangEbit";
        public const string Goldshell = "Goldshell";
        public const string IceRiver = "IceRiver";
        public const string Jasminer = "Jasminer";
        public const string LuxOs = "LuxOs";
        public const string Marathon = "Marathon";
        public const string PowerPool = "PowerPool";
    }
}
