/*
 * Holds one chunk of received data in two forms, as it arrived and after stripping. Both are fixed
 * at construction and can only be read.
 */
using System;

namespace Rebex.TerminalEmulation
{
	[Serializable]
	public class DataReceivedEventArgs : EventArgs
	{
		private string rawData;

		private string strippedData;

		public string RawData
		{
			get
			{
				return this.rawData;
			}
		}

		public string StrippedData
		{
			get
			{
				return this.strippedData;
			}
		}

		internal DataReceivedEventArgs(string rawData, string strippedData)
		{
			this.rawData = rawData;
			this.strippedData = strippedData;
		}
	}
}
