namespace bbttu
{
	/// <summary>
	/// Log of one object: its level and the writing of messages and data.
	/// </summary>
	internal interface uafvt
	{
		Rebex.LogLevel Level { get; }

		/// <summary>
		/// Writes a message.
		/// </summary>
		void vwqwj(Rebex.LogLevel level, string area, string message);

		/// <summary>
		/// Writes a message with length bytes of data at offset.
		/// </summary>
		void galsu(Rebex.LogLevel level, string area, string message, byte[] data, int offset, int length);
	}

	/// <summary>
	/// Log that can hand out writers for other objects and prefixes.
	/// </summary>
	internal interface bbmki : uafvt
	{
	}
}

namespace bbttu
{
	/// <summary>
	/// Scope that changes nothing when disposed.
	/// </summary>
	internal struct czzlg : System.IDisposable
	{
		public void Dispose()
		{
		}
	}
}
