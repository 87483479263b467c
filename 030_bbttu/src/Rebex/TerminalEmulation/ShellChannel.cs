using System;
using Rebex.TerminalEmulation.Internal;

namespace Rebex.TerminalEmulation
{
	/// <summary>
	/// Provides access to an underlying shell connection.
	/// </summary>
	public abstract class ShellChannel : IDisposable
	{
		/// <summary>
		/// Both flags are simple stores with no validation; their meaning is defined by the code
		/// that sets them.
		/// </summary>
		private bool reserved;

		private bool externallyOwned;

		/// <summary>
		/// Gets the channel options, with which the channel was opened.
		/// </summary>
		public abstract ShellChannelOptions Options { get; }

		/// <summary>
		/// Gets the number of bytes available for reading.
		/// </summary>
		public abstract int Available { get; }

		/// <summary>
		/// Gets a value indicating whether this channel is connected.
		/// </summary>
		public abstract bool Connected { get; }

		/// <summary>
		/// Gets the width of the terminal.
		/// </summary>
		/// <value>
		/// The width of the terminal in CHARACTERS, not pixels.
		/// </value>
		public abstract int TerminalWidth { get; }

		/// <summary>
		/// Gets the height of the terminal.
		/// </summary>
		/// <value>
		/// The height of the terminal in CHARACTERS, not pixels.
		/// </value>
		public abstract int TerminalHeight { get; }

		internal virtual ChannelKind Kind => ChannelKind.Generic;

		internal bool IsReserved
		{
			get
			{
				return reserved;
			}
			set
			{
				reserved = value;
			}
		}

		internal bool IsExternallyOwned
		{
			get
			{
				return externallyOwned;
			}
			set
			{
				externallyOwned = value;
			}
		}

		/// <summary>
		/// Returns whether a specific option is set.
		/// </summary>
		/// <param name="option">Option to test.</param>
		/// <returns>
		/// True if the specific option is set, otherwise false.
		/// </returns>
		public bool HasFlag(ShellChannelOptions option)
		{
			// This returns true only if every bit of the option is set, so combined flags require
			// all of their parts. Passing zero always returns true.
			return (Options & option) == option;
		}

		/// <summary>
		/// Returns the current state of the connection.
		/// </summary>
		/// <returns>
		/// The current state of the connection.
		/// </returns>
		public abstract ShellChannelState GetConnectionState();

		/// <summary>
		/// The default implementation discards messages, so derived channels must override it for
		/// logging to take effect.
		/// </summary>
		internal virtual void Log(LogLevel level, string message, params object[] args)
		{
		}

		/// <summary>
		/// Polls the connection.
		/// </summary>
		/// <param name="microSeconds">Microseconds to the next poll.</param>
		/// <returns>
		/// See <see cref="T:Rebex.TerminalEmulation.PollResult" />.
		/// </returns>
		public abstract PollResult Poll(int microSeconds);

		/// <summary>
		/// Sends outbound bytes to the shell.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset in <paramref name="buffer" />.</param>
		/// <param name="count">The number of bytes.</param>
		public abstract int Send(byte[] buffer, int offset, int count);

		/// <summary>
		/// Receives inbound bytes from the shell.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset in <paramref name="buffer" />.</param>
		/// <param name="count">The number of bytes.</param>
		public abstract int Receive(byte[] buffer, int offset, int count);

		/// <summary>
		/// Sets the size of the shell channel terminal.
		/// </summary>
		/// <param name="width">The width of the terminal in CHARACTERS, not pixels.</param>
		/// <param name="height">The height of the terminal in CHARACTERS, not pixels.</param>
		public abstract void SetTerminalSize(int width, int height);

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public abstract void Close();

		/// <summary>
		/// Closes the connection by calling <see cref="M:Rebex.TerminalEmulation.ShellChannel.Close" />.
		/// </summary>
		public virtual void Dispose()
		{
			// Dispose forwards to Close, so an implementation of Close must tolerate being called
			// more than once.
			Close();
		}

		/// <summary>
		/// Sends a break signal to the host.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The default implementation does nothing.
		/// </para>
		/// </remarks>
		/// <param name="breakLength">The length of the break signal in milliseconds.</param>
		public virtual void SendBreak(int breakLength)
		{
		}

		/// <summary>
		/// Sends a keep alive signal to the host.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The default implementation does nothing.
		/// </para>
		/// </remarks>
		public virtual void KeepAlive()
		{
		}

		/// <summary>
		/// Gets the shell exit code, if known.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The default implementation always returns zero.
		/// </para>
		/// </remarks>
		/// <value>
		/// An exit code of the shell process, if known, or zero.
		/// </value>
		public virtual int ExitCode => 0;

		/// <summary>
		/// Gets or sets whether <see cref="F:Rebex.TerminalEmulation.ShellChannelOptions.SeparateExtendedData" /> channel option
		/// should be enabled in run time.
		/// </summary>
		/// <value>
		/// True to interpret all extended data packets as normal, false to use global settings.
		/// </value>
		public virtual bool TreatExtendedDataAsNormal
		{
			// The base channel does not support this option. It always reports false and ignores
			// assignments.
			get
			{
				return false;
			}
			set
			{
			}
		}
	}
}
