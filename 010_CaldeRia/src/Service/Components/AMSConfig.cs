namespace CaldeRia.Service.Components
{
    /// <summary>
    /// Settings of the running service that the configuration file sets.
    /// </summary>
    public static class AMSConfig
    {
        /// <summary>
        /// The password a manager must give in ConnectService; empty when none is set.
        /// </summary>
        public static string ServicePassword { get; set; }

        public static void Init(bool isClient)
        {
            ServicePassword = string.Empty;
        }
    }
}
