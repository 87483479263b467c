using Rebex.TerminalEmulation;

namespace bbttu
{
	/// <summary>
	/// A channel as the local data processor sees it: where replies to device queries go.
	/// </summary>
	internal interface ilvhu
	{
		/// <summary>Sends text.</summary>
		void ligje(string text);

		/// <summary>Sends bytes.</summary>
		void gihtl(byte[] buffer, int offset, int count);

		/// <summary>Sends a break of the given length.</summary>
		void cwcza(int count);

		/// <summary>Sends a keep-alive.</summary>
		void cyiph();

		/// <summary>Bound to a channel.</summary>
		bool qfhid { get; }

		/// <summary>Connected.</summary>
		bool riuel { get; }
	}

	/// <summary>
	/// Processes characters written locally to the screen (not received), one at a time.
	/// </summary>
	internal abstract class fcjuf
	{
		/// <summary>Terminal options in force.</summary>
		public abstract TerminalOptions cwahg { set; }

		/// <summary>Processes one character.</summary>
		public abstract void nuqij(char ch);
	}

	/// <summary>
	/// The local data processor: the same parser as for received data, writing onto the console.
	/// </summary>
	internal sealed class kbetp : fcjuf
	{
		private readonly ScreenModel screen;
		private readonly EscapeSequenceParser parser;

		public kbetp(qzvqh console, ilvhu channel)
		{
			screen = new ScreenModel((IConsoleView)console);
			parser = new EscapeSequenceParser(screen, new ChannelSender(channel));
		}

		public override TerminalOptions cwahg
		{
			set { parser.Options = value; }
		}

		public override void nuqij(char ch)
		{
			parser.Process(ch);
		}

		private sealed class ChannelSender : IDataSender
		{
			private readonly ilvhu channel;

			public ChannelSender(ilvhu channel)
			{
				this.channel = channel;
			}

			public void SendText(string text)
			{
				channel.ligje(text);
			}
		}
	}
}
