namespace CaldeRia.Infrastructure
{
    /// <summary>
    /// Settings of the older engine manager that the software definition loader still reads.
    /// </summary>
    public class OldGlobalConfiguration
    {
        public static OldGlobalConfiguration Current { get; } = new OldGlobalConfiguration();

        /// <summary>
        /// The software definition (engines and algorithms, JSON), looked for in the program
        /// folder, the config folder and as an embedded resource.
        /// </summary>
        public string SoftwareDefinitionFile { get; set; } = "software.json";
    }
}
