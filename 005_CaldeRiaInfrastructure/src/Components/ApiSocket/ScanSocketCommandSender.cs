using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.ApiSocket
{
	/// <summary>
	/// Not using miner instance at all.
	/// This is used for scanning miners.
	/// </summary>
	public class ScanSocketCommandSender : IApiSocketSettingsProvider
    {
        /// <summary>
        /// The sender is given this object as its settings provider, so the fixed values below
        /// govern every scan request.
        /// </summary>
        readonly SocketCommandSender _sender;

        /// <summary>
        /// Port to use if the IP or hostname string doesn't already contain the port.
        /// </summary>
		public ScanSocketCommandSender(int defaultApiPort)
        {
            // Passing this before the constructor ends is fine here because the properties return
            // constants and read no instance state.
            _sender = new SocketCommandSender(this, defaultApiPort);
        }

        #region IApiSocketSettingsProvider interface

        /// <summary>
        /// This is for using preset values for the miner API hostname and port.
        /// </summary>
		public int ApiConnectionTimeout { get { return 5; } }
        
        /// <summary>
        /// This is for using preset values for the miner API hostname and port.
        /// </summary>
		public bool ApiForceLocalhost{ get { return false; } }
            
        /// <summary>
        /// This is for using preset values for the miner API hostname and port.
        /// </summary>
		public bool ApiConnectionRetry { get { return false; } }
        
        /// <summary>
        /// This is for using preset values for the miner API hostname and port.
        /// </summary>
        public bool ApiUseLogging { get { return false; } }

        /// <summary>
        /// This is for using preset values for the miner API hostname and port.
        /// </summary>
		public string GetHostnameForApi(MinerBase miner)
        {
            // The hostname comes from the miner itself, so the preset properties have no effect on
            // which host is used.
            return miner.GetHostnameForApi();
        }
    
        #endregion

        /// <summary>
        /// Calls SocketCommandSender.ExecuteRequest with a custom timeout.
        /// </summary>
		public string ExecuteScanRequest(string hostname, string data, int timeoutSeconds)
        {
            // A positive timeout overrides ApiConnectionTimeout; zero or negative falls back to
            // it, which here gives 5 seconds.
            return _sender.ExecuteRequest(hostname, data, timeoutSeconds: timeoutSeconds);
        }
    }
}
