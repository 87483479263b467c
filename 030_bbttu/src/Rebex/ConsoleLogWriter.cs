using System;

namespace Rebex
{
	/// <summary>
	/// Represents the LogWriter implementation that prints log lines to Console.
	/// This class is thread-safe.
	/// </summary>
	public class ConsoleLogWriter : LogWriterBase
	{
		#region Private_members

		/// <summary>
		/// Holds the level of the call in progress so WriteMessage can pick a colour. Only
		/// meaningful while m_lock is held; outside a Write it is reset to Info.
		/// </summary>
		private object m_lock;
		private LogLevel m_logLevel;
		private bool m_useColors;

		/// <summary>
		/// Shared by all instances because the console colour is process-wide. Two writers
		/// colouring at once would otherwise mix their colours and text.
		/// </summary>
		private static object staticLock = new object();

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConsoleLogWriter"/> with default (<see cref="LogLevel.Info"/>) log level.
		/// </summary>
		public ConsoleLogWriter()
			: this(LogLevel.Info)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConsoleLogWriter"/> with the specified logging level.
		/// </summary>
		/// <param name="level">Desired logging level (dependent on the actual writer implementation).</param>
		public ConsoleLogWriter(LogLevel level)
		{
			this.Level = level;
			this.m_lock = new Object();
			// Colours stay on only when NOCOLOR is not defined; its value is never inspected.
			this.UseColors = (System.Environment.GetEnvironmentVariable("NOCOLOR") == null);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the logging should use colors to identify log levels.
		/// </summary>
		/// <value>
		///   <c>true</c> if the logging should use colors to identify log levels; otherwise, <c>false</c>.
		/// </value>
		public bool UseColors
		{
			get { return m_useColors; }
			set { m_useColors = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Logs specified message tagged with properties that specifies its source (object and type) and importance (level).
		/// </summary>
		/// <param name="level">Log level equal to or higher than the configured <see cref="LogWriterBase.Level">LogLevel</see> and different than <see cref="T:LogLevel.Off" />.</param>
		/// <param name="objectType">Type of object that is the direct source of the event.</param>
		/// <param name="objectId">Unique identifier that identifies the object instance, or 0 if the object is static.</param>
		/// <param name="area">Area of the work. Should be one of the <c>Area</c> caontants.</param>
		/// <param name="message">The message text to be logged.</param>
		public override void Write(LogLevel level, Type  objectType, int objectId, string area, string message )
		{
			// Filtered before taking the lock. Off is never written, even when the configured
			// Level is below it.
			if (level < this.Level || level == LogLevel.Off)
				return;

			lock (m_lock)
			{
				// WriteMessage reads m_logLevel to choose the colour. The finally resets it, so a
				// message written outside these overloads is coloured as Info.
				m_logLevel = level;
				try
				{
					base.Write(level, objectType, objectId, area, message);
				}
				finally
				{
					m_logLevel = LogLevel.Info;
				}
			}
		}

		/// <summary>
		/// Logs specified message and related data chunk tagged with properties specifying its source (object and type) and importance (level).
		/// </summary>
		/// <param name="level">Log level equal to or higher than the configured <see cref="LogWriterBase.Level">LogLevel</see> and different than <see cref="T:LogLevel.Off" />.</param>
		/// <param name="objectType">Type of object that is the direct source of the event.</param>
		/// <param name="objectId">Unique identifier that identifies the object instance, or 0 if the object is static.</param>
		/// <param name="area">Area of the work. Should be one of the <c>Area</c> caontants.</param>
		/// <param name="message">The message text to be logged.</param>
		/// <param name="buffer">An array of bytes that contains the data chunk.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin logging.</param>
		/// <param name="length">The number of bytes to be logged.</param>
		public override void Write(LogLevel level, Type  objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			if (level < this.Level || level == LogLevel.Off)
				return;

			lock (m_lock)
			{
				m_logLevel = level;
				try
				{
					base.Write(level, objectType, objectId, area, message, buffer, offset, length);
				}
				finally
				{
					m_logLevel = LogLevel.Info;
				}
			}
		}

		#endregion

		#region Protected_configuration_methods

		/// <summary>
		/// Writes the complete log message to the log.
		/// </summary>
		/// <param name="message">Message to write to the log.</param>
		protected override void WriteMessage(string message)
		{
			lock (staticLock)
			{
				// When this flag is set, the message is written without reading or changing
				// console colours.
				if (bbttu.cpvbk.psouw)
				{
					Console.Write(message);
					return;
				}

				bool useColors = this.UseColors;
				// Saved so the caller's colour is restored even if writing throws.
				ConsoleColor oldColor = Console.ForegroundColor;
				try
				{
					if (useColors)
					{
						// Levels not listed in the switch are printed in Gray.
						var newColor = ConsoleColor.Gray;

						switch (m_logLevel)
						{
							case LogLevel.Error: newColor = ConsoleColor.Red; break;
							case LogLevel.Info: newColor = ConsoleColor.White; break;
							case LogLevel.Debug: newColor = ConsoleColor.Gray; break;
							case LogLevel.Verbose: newColor = ConsoleColor.DarkGreen; break;
						}

						Console.ForegroundColor = newColor;
					}

					Console.Write(message);
				}
				finally
				{
					// The colour is restored only when it was changed, using the flag captured
					// before the try.
					if (useColors)
						Console.ForegroundColor = oldColor;
				}
			}
		}

		#endregion
	}
}
