using System;
using System.IO;

namespace bbttu
{
	/// <summary>A running YMODEM transfer.</summary>
	internal interface ypmae
	{
		/// <summary>Finished.</summary>
		bool ynpqk { get; }

		/// <summary>Runs one step: positive when it moved on, 0 when nothing came in time, negative when the channel closed.</summary>
		int jpake(int timeout);

		/// <summary>Aborts the transfer, telling the other side.</summary>
		void ndggf();
	}

	/// <summary>Kind of channel a transfer runs over; Telnet may insert its own bytes.</summary>
	internal enum wpmgc
	{
		/// <summary>A plain byte channel.</summary>
		eormh = 0,

		/// <summary>Telnet.</summary>
		odiwz = 1,
	}

	/// <summary>Raw bytes received for a file transfer.</summary>
	internal interface kbroj
	{
		/// <summary>Waits up to the given microseconds: bytes available, 0 when none, negative when closed.</summary>
		int bqakk(int microSeconds);

		/// <summary>Reads the bytes available, up to count.</summary>
		int znlxp(byte[] buffer, int offset, int count);

		/// <summary>Puts bytes back to be read again (by the terminal after the transfer).</summary>
		void qhqbv(byte[] buffer, int offset, int count);
	}

	/// <summary>Events of a transfer.</summary>
	internal enum oyjmy
	{
		/// <summary>A file begins (header received, or the sender asks for the next file).</summary>
		dossj = 1,

		/// <summary>A data packet was transferred.</summary>
		fcdou = 2,

		/// <summary>A file is complete.</summary>
		jnrhm = 3,

		/// <summary>The batch is complete.</summary>
		haisw = 4,

		/// <summary>The transfer failed.</summary>
		mcosl = 5,

		/// <summary>The transfer was ended.</summary>
		qiiuo = 6,
	}

	/// <summary>What the receiver's host decided; the default aborts.</summary>
	internal enum wfwac
	{
		/// <summary>Go on.</summary>
		mulrz = 1,

		/// <summary>Not decided yet: the host must set the target (and mulrz) or skip the file.</summary>
		ugzll = 2,
	}

	/// <summary>What the sender's host decided.</summary>
	internal enum ngcxp
	{
		/// <summary>Abort.</summary>
		nlhdm = 0,

		/// <summary>Go on (send the file set in the event).</summary>
		oeioi = 1,

		/// <summary>No more files: end the batch.</summary>
		ncbpd = 2,
	}

	/// <summary>A receiver event, with the target the host sets for a new file.</summary>
	internal sealed class midrt
	{
		public midrt(oyjmy kind, YmodemPackets packet, string fileName, long? fileLength, DateTime? modified, wfwac action, long fileBytes, long totalBytes, int fileCount)
		{
			Kind = kind;
			FileName = fileName;
			FileLength = fileLength;
			Modified = modified;
			wsegi = action;
			FileBytes = fileBytes;
			TotalBytes = totalBytes;
			FileCount = fileCount;
		}

		public oyjmy Kind { get; private set; }
		public string FileName { get; private set; }
		public long? FileLength { get; private set; }
		public DateTime? Modified { get; private set; }
		public long FileBytes { get; private set; }
		public long TotalBytes { get; private set; }
		public int FileCount { get; private set; }

		/// <summary>Action.</summary>
		public wfwac wsegi { get; set; }

		/// <summary>Target stream of a new file.</summary>
		public Stream iuakx { get; set; }

		/// <summary>Close the target stream when the file ends.</summary>
		public bool rfjih { get; set; }

		/// <summary>Skip the file for now (it is offered again).</summary>
		public bool guquw { get; set; }
	}

	/// <summary>A sender event, with the file the host sets when the next one is asked for.</summary>
	internal sealed class ywyrf
	{
		public ywyrf(oyjmy kind, string fileName, long? fileLength, DateTime? modified, ngcxp action, long fileBytes, long totalBytes, int filesSent)
		{
			Kind = kind;
			acdyd = fileName;
			ilqmw = fileLength;
			qqfqa = modified;
			ylwrn = action;
			FileBytes = fileBytes;
			TotalBytes = totalBytes;
			FilesSent = filesSent;
		}

		public oyjmy Kind { get; private set; }
		public long FileBytes { get; private set; }
		public long TotalBytes { get; private set; }
		public int FilesSent { get; private set; }

		/// <summary>Action.</summary>
		public ngcxp ylwrn { get; set; }

		/// <summary>Source stream of the next file.</summary>
		public Stream zcpkq { get; set; }

		/// <summary>Close the source stream when the file ends.</summary>
		public bool yogkn { get; set; }

		/// <summary>File name.</summary>
		public string acdyd { get; set; }

		/// <summary>File length, if known.</summary>
		public long? ilqmw { get; set; }

		/// <summary>Last write time, if known.</summary>
		public DateTime? qqfqa { get; set; }
	}

	/// <summary>Told about receiver events.</summary>
	internal interface iswiy
	{
		void dlwfi(midrt args);
	}

	/// <summary>Told about sender events.</summary>
	internal interface qpbue
	{
		void vuapc(ywyrf args);
	}

	/// <summary>
	/// Sends bytes of a transfer and remembers when it last sent.
	/// </summary>
	internal sealed class bssuy
	{
		private readonly ilvhu channel;

		public bssuy(ilvhu channel)
		{
			this.channel = channel;
			jgdqg = Environment.TickCount;
		}

		/// <summary>Tick count of the last send.</summary>
		public int jgdqg { get; private set; }

		/// <summary>Sends one byte.</summary>
		public void cxxmm(byte value)
		{
			Write(new[] { value }, 0, 1);
		}

		/// <summary>Sends the cancel sequence: CAN five times, then five backspaces to erase them on a terminal.</summary>
		public void rvgvt()
		{
			Write(new byte[] { 0x18, 0x18, 0x18, 0x18, 0x18, 0x08, 0x08, 0x08, 0x08, 0x08 }, 0, 10);
		}

		public void Write(byte[] data, int offset, int count)
		{
			channel.gihtl(data, offset, count);
			jgdqg = Environment.TickCount;
		}
	}
}
