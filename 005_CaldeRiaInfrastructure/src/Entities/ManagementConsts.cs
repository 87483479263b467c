namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// The remote agent's management service.
    /// </summary>
    public static class ManagementConsts
    {
        /// <summary>
        /// The port a host's service listens on when its hostname names none.
        /// </summary>
        public const int PORT = CommonConstants.Service.DefaultPort;
    }
}
