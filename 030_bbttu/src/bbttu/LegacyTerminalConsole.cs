/*
 * Sits between the base terminal logic and the console it wraps, and keeps two text buffers under
 * the console's own lock. One buffer gathers every character written since it was last cleared;
 * the other caches the active row so reads of that row skip the console. The constructor loads the
 * active row and clears the written text before any write arrives.
 */
namespace bbttu
{
	internal class LegacyTerminalConsole : qzvqh, qdjnk
	{
		private bool isWriting;

		private int savedColumn;

		private int savedRow;

		private System.Text.StringBuilder writtenText;

		private System.Text.StringBuilder currentLine;

		private readonly xnvhd console;

		private readonly object syncRoot;

		public string cqojf
		{
			get
			{
				lock (syncRoot)
				{
					return currentLine.ToString();
				}
			}
		}

		public string daxiw
		{
			get
			{
				lock (syncRoot)
				{
					return writtenText.ToString();
				}
			}
		}

		public bool naqkf
		{
			get
			{
				return isWriting;
			}
		}

		public LegacyTerminalConsole(xnvhd console) : base(console)
		{
			writtenText = new System.Text.StringBuilder();
			currentLine = new System.Text.StringBuilder();
			this.console = console;
			// The console's lock object is used rather than a private one, so these buffers and
			// the console are guarded by the same lock.
			syncRoot = this.console.etkuw;
			vbmae();
			ebxky();
		}

		private void SavePosition()
		{
			savedColumn = console.mdits;
			savedRow = console.rivar;
		}

		public override void mvvgl(char character)
		{
			lock (syncRoot)
			{
				// The flag is set only while the base class handles the character, so the naqkf
				// property reports true just for the length of this call.
				isWriting = true;
				writtenText.Append(character);
				base.mvvgl(character);
				isWriting = false;
			}
		}

		public void ebxky()
		{
			lock (syncRoot)
			{
				wtpgn();
			}
		}

		protected override void kiiks()
		{
			SavePosition();
		}

		protected override void wtpgn()
		{
			writtenText.Length = 0;
		}

		protected override void vbmae()
		{
			currentLine.Length = 0;
			// The cached row is rebuilt from column 0 over rpwkl characters, so uvtpe can later
			// assign by index within that length.
			console.vpvev(rivar, 0, rpwkl, currentLine);
		}

		protected override void uvtpe(char character)
		{
			currentLine[qbqmh] = character;
		}

		public string rbmhc(int row, int start, int length)
		{
			string result;
			lock (syncRoot)
			{
				// The active row is read from the cache, which uvtpe keeps updated; any other row
				// is copied out of the console into a new builder.
				if (row == rivar)
				{
					result = currentLine.ToString (start, length);
				}
				else
				{
					System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
					console.vpvev(row, start, length, stringBuilder);
					result = stringBuilder.ToString();
				}
			}
			return result;
		}

		public void gavjw()
		{
			console.jgjmq();
		}

		public void iiamm()
		{
			console.rvynq();
		}
	}
}
