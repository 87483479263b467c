/*
 * Holds string constants that name logging areas. The class keeps no state, so creating an
 * instance adds nothing beyond these values.
 */
namespace bbttu {
	/// <summary>
	/// Represents log areas.
	/// </summary>
	internal class LogAreas {
		public const string Info = "Info";

		public const string Command = "Command";

		public const string Response = "Response";

		public const string SocksServer = "SocksServer";

		public const string Batch = "Batch";

		public const string Proxy = "Proxy";

		/// <summary>
		/// From here the values are short upper-case tags, unlike the mixed-case words above.
		/// Because these are const fields, code using them gets the value copied in at compile
		/// time, so changing one means rebuilding that code.
		/// </summary>
		public const string DeflateLog = "DEFLATE";

		public const string CertificateLog = "CERT";

		public const string HttpLog = "HTTP";

		public const string CrlLog = "CRL";

		public const string EwsLog = "EWS";

		public const string TlsLog = "TLS";

		public const string SshLog = "SSH";

		public const string ZipLog = "ZIP";

		public const string WebSocketLog = "WebSocket";

		public const string FileTransfer = "FileTransfer";

		public const string ScriptingLog = "Scripting";

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LogAreas"/> class.
		/// </summary>
		public LogAreas() {
			// void
		}

		#endregion
	}
}
