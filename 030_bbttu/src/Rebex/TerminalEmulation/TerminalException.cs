/*
 * Signals terminal errors with a TerminalExceptionStatus. The status survives binary serialization
 * because it is written and read under the "status" key.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Rebex.TerminalEmulation
{
	[Serializable]
	public class TerminalException : Exception
	{
		private readonly TerminalExceptionStatus status;

		public TerminalExceptionStatus Status
		{
			get
			{
				return this.status;
			}
		}

		/// <summary>
		/// Restores the status that GetObjectData wrote. The key must match the one used there, or
		/// GetValue throws while deserializing.
		/// </summary>
		protected TerminalException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			this.status = (TerminalExceptionStatus)info.GetValue("status", typeof(TerminalExceptionStatus));
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			base.GetObjectData(info, context);
			info.AddValue("status", this.status);
		}

		internal TerminalException(TerminalExceptionStatus status, string message) : this(status, message, null)
		{
		}

		internal TerminalException(TerminalExceptionStatus status, string message, Exception inner) : base(message, inner)
		{
			this.status = status;
		}

		/// <summary>
		/// The public constructors leave status at the enum's default value; only the internal ones
		/// set it.
		/// </summary>
		public TerminalException()
		{
		}

		public TerminalException(string message) : base(message)
		{
		}

		public TerminalException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
