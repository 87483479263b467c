using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Rebex
{
	/// <summary>
	/// Base class of log writers: formats each entry as one line (and a hex dump of data) and writes it.
	/// </summary>
	public abstract class LogWriterBase : ILogWriter, IDisposable
	{
		private LogLevel m_level = LogLevel.Info;

		/// <summary>
		/// Gets or sets the lowest level written.
		/// </summary>
		public LogLevel Level
		{
			get { return m_level; }
			set { m_level = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the writer has been closed.
		/// </summary>
		protected virtual bool IsClosed
		{
			get { return false; }
		}

		/// <summary>
		/// Writes a formatted entry.
		/// </summary>
		protected abstract void WriteMessage(string message);

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		public virtual void Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			if (level < this.Level || level == LogLevel.Off)
				return;
			if (IsClosed)
				throw new ObjectDisposedException(GetType().Name);
			WriteMessage(FormatLine(level, objectType, objectId, area, message));
		}

		/// <summary>
		/// Writes a log entry with length bytes of buffer starting at offset, as a hex dump.
		/// </summary>
		public virtual void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			if (level < this.Level || level == LogLevel.Off)
				return;
			if (IsClosed)
				throw new ObjectDisposedException(GetType().Name);

			StringBuilder sb = new StringBuilder(FormatLine(level, objectType, objectId, area, message));
			if (buffer != null)
			{
				for (int line = 0; line < length; line += 16)
				{
					int count = Math.Min(16, length - line);
					sb.Append(' ', 2).Append(line.ToString("X4", CultureInfo.InvariantCulture)).Append(" |");
					for (int i = 0; i < 16; i++)
					{
						if (i < count)
							sb.Append(buffer[offset + line + i].ToString("X2", CultureInfo.InvariantCulture));
						else
							sb.Append("  ");
						sb.Append(i == 7 ? '-' : ' ');
					}
					sb.Append("| ");
					for (int i = 0; i < count; i++)
					{
						byte b = buffer[offset + line + i];
						sb.Append(b >= 32 && b < 127 ? (char)b : '.');
					}
					sb.Append(Environment.NewLine);
				}
			}
			WriteMessage(sb.ToString());
		}

		private static string FormatLine(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			string name = objectType == null ? "" : objectType.Name;
			return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}({3})[{4}] {5}: {6}{7}",
				DateTime.Now, level, name, objectId, Thread.CurrentThread.ManagedThreadId, area, message, Environment.NewLine);
		}

		/// <summary>
		/// Writes the library and runtime versions (after a log file is opened).
		/// </summary>
		internal void tuspi()
		{
			AssemblyName name = typeof(LogWriterBase).Assembly.GetName();
			WriteMessage(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} Info Assembly: {1} {2}; runtime {3}{4}",
				DateTime.Now, name.Name, name.Version, Environment.Version, Environment.NewLine));
		}

		/// <summary>
		/// Releases the writer's resources.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Closes the writer.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
