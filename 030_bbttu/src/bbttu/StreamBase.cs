using System.IO;

namespace bbttu
{
	/// <summary>
	/// Base class of the library's streams: tmtrr runs once when the stream is closed.
	/// </summary>
	internal abstract class zbfqi : Stream
	{
		private bool closed;

		/// <summary>
		/// Called once when the stream is closed.
		/// </summary>
		protected virtual void tmtrr()
		{
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && !this.closed)
				{
					this.closed = true;
					tmtrr();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}
