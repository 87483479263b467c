using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using bbttu;

namespace Rebex
{
	/// <summary>
	/// Represents the LogWriter implementation that outputs log lines to text file.
	/// </summary>
	public class FileLogWriter : LogWriterBase
	{
		#region Private subclasses

		/// <summary>
		/// One open file shared by every writer whose key matches. The reference count decides when
		/// it is closed. The counter has no lock of its own, so it must only change under
		/// lock(files).
		/// </summary>
		private class FileInfo
		{
			private readonly object m_lock;
			private readonly string m_key;
			private int m_referencesCount;

			private readonly Stream m_stream;
			private readonly TextWriter m_writer;

			public string Key { get { return m_key; } }

			public int AddReference()
			{
				m_referencesCount++;
				return m_referencesCount;
			}

			public int RemoveReference()
			{
				m_referencesCount--;
				return m_referencesCount;
			}

			public FileInfo(string key, string path)
			{
				m_lock = new Object();
				m_key = key;
				// The creating writer holds the first reference, so it does not call AddReference.
				m_referencesCount = 1;

				m_stream = crzdl.wflhr(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				// UTF8Encoding(false) writes no byte order mark, so appending to an existing log
				// never inserts one mid-file.
				m_writer = new StreamWriter(m_stream, new UTF8Encoding(false));
			}

			public void Write(string message, bool flush)
			{
				// Serialises writes from all writers sharing this file, so their messages do not
				// interleave.
				lock (m_lock)
				{
					m_writer.Write(message);
					if (flush)
						m_writer.Flush();
				}
			}

			public void Close()
			{
				// Closing the writer also closes the stream, after which CanWrite is false. That
				// makes a second Close a no-op.
				if (!m_stream.CanWrite) return;
				m_writer.Close();
			}
		}

		#endregion

		#region Private_members

		/// <summary>
		/// Maps a normalised path key to its open file. Reads and changes happen only under
		/// lock(files).
		/// </summary>
		private static readonly Dictionary<string, FileInfo> files = new Dictionary<string, FileInfo>();

		private readonly string m_path;

		private FileInfo m_file;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FileLogWriter"/> class with the specified <see cref="LogWriterBase.Level"/> level.
		/// </summary>
		/// <param name="path">Full path to file to log into.</param>
		/// <param name="level">Desired logging level (dependent on the actual writer implementation).</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="path"/> is null.</exception>
		public FileLogWriter(string path, LogLevel level)
		{
			if (path == null) throw new ArgumentNullException("path");
			if (path.Length == 0) throw new ArgumentException("Path cannot be empty.", "path");

			m_path = path;
			this.Level = level;
			string key = crzdl.ylscm(m_path);
			// Unless this flag is set, the key is lower-cased with the invariant culture. Paths
			// differing only in case then share one file.
			if (!cpvbk.crkxo) key = key.ToLower(System.Globalization.CultureInfo.InvariantCulture);

			lock (files)
			{
				if (!files.TryGetValue(key, out m_file))
				{
					m_file = new FileInfo(key, path);
					files.Add(key, m_file);

					// Only the writer that opens the file, and only when not Off, writes the
					// opening line and header. Later writers of the same path add nothing.
					if (this.Level != LogLevel.Off)
					{
						// log "open file"
						m_file.Write(lvfcm.rrtbw("{0:yyyy-MM-dd HH:mm:ss.fff} Opening log file.{1}", new object[] { DateTime.Now, Environment.NewLine }), false);

						// dump the header now
						this.tuspi();
					}
				}
				else
				{
					m_file.AddReference();
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FileLogWriter"/> class with default (<see cref="LogLevel.Info"/>) log level.
		/// </summary>
		/// <param name="path">Full path to file to log into.</param>
		/// <exception cref="System.ArgumentNullException">The <paramref name="path"/> is null.</exception>
		public FileLogWriter(string path)
			: this(path, LogLevel.Info)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the path of the log file.
		/// </summary>
		/// <value>The path.</value>
		public string Path
		{
			get { return m_path; }
		}

		/// <summary>
		/// <b>Filename</b> property has been deprecated. Please use <see cref="Path"/> instead.
		/// </summary>
		[Obsolete("The Filename property has been deprecated. Please use the Path property instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public string Filename
		{
			get { return m_path; }
		}

		#endregion

		#region Protected_configuration_methods

		/// <summary>
		/// Gets a value indicating whether the log is closed.
		/// </summary>
		/// <value><c>true</c> if log instance is closed; otherwise, <c>false</c>.</value>
		protected override bool IsClosed
		{
			get { return m_file == null; }
		}

		/// <summary>
		/// Releases this writer's reference to the shared log file and closes the file
		/// when no other writer uses it.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c>, this method is called from <c>Dispose</c>.
		/// If set to <c>false</c>, this method is called from finalizer.</param>
		protected override void Dispose(bool disposing)
		{
			lock (files)
			{
				FileInfo file = m_file;
				// A second Dispose, or the finalizer after Dispose, finds null and does nothing.
				if (file == null) return;

				m_file = null;

				// The last reference removes the entry before closing. A later writer for the same
				// path then opens a new file instead of reusing a closed one.
				if (file.RemoveReference() == 0)
				{
					files.Remove(file.Key);
					file.Close();
				}
			}
		}

		/// <summary>
		/// Writes the complete log message to the log.
		/// </summary>
		/// <param name="message">Message to write to the log.</param>
		protected override void WriteMessage(string message)
		{
			// A local copy, so a Dispose on another thread cannot null the field between the check
			// and the write.
			FileInfo m_file = this.m_file;
			if (m_file == null) throw new ObjectDisposedException(this.GetType().Name);

			m_file.Write(message, true);
		}

		#endregion

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="FileLogWriter"/> is reclaimed by garbage collection.
		/// </summary>
		~FileLogWriter()
		{
			// Releases this writer's reference when Dispose was never called.
			this.Dispose(false);
		}
	}
}
