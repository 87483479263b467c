namespace CaldeRia.App.Shared.Cloud
{
    /// <summary>
    /// Addresses of the cloud service the cloud manager calls, as formats under one base URL:
    /// {0} is the account's e-mail and {1} its password, each Base64 and URL-encoded.
    /// </summary>
    public static class ClientServerConstants
    {
        /// <summary>
        /// The cloud service's base URL; the start sets it from the /proxy= switch.
        /// </summary>
        public static string CloudBaseUrl { get; set; } = "https://miner-cloud.example";

        /// <summary> GET: the commands waiting for this system ({2}, the cloud site) as a CommandPullResponse. </summary>
        public static string CLOUD_API_FORMAT_DOWNLOAD => CloudBaseUrl + "/cloud/commands?u={0}&p={1}&site={2}";

        /// <summary> POST: the LZ4-compressed state of system {2} with {3} miners. </summary>
        public static string CLOUD_API_FORMAT_UPLOAD => CloudBaseUrl + "/cloud/state?u={0}&p={1}&site={2}&miners={3}";

        /// <summary> POST: the alert settings (ConfigUpload). </summary>
        public static string CLOUD_API_FORMAT_UPLOAD_CONFIG => CloudBaseUrl + "/cloud/config?u={0}&p={1}";

        /// <summary> POST: answers only when e-mail and password match. </summary>
        public static string CLOUD_API_FORMAT_VERIFY => CloudBaseUrl + "/cloud/verify?u={0}&p={1}";

        public static string CLOUD_API_FORMAT_SUBSCRIPTION_INFO => CloudBaseUrl + "/cloud/subscription?u={0}&p={1}";

        /// <summary> The portal page of the subscription, when the service names none. </summary>
        public static string CLOUD_PORTAL_FORMAT_SUBSCRIPTION_INFO => CloudBaseUrl + "/portal/subscription?u={0}&p={1}";

        /// <summary> Appended to the address of a queued request (LambdaRequest.Url). </summary>
        public const string CLOUD_LAMBDA_API_ADDENDUM = "?u={0}&p={1}";
    }
}
