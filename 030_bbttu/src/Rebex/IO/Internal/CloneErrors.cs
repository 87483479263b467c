using System;

namespace Rebex.IO.Internal
{
	/// <summary>
	/// Kinds of errors of a copy (clone) operation over paths.
	/// </summary>
	internal enum CloneErrorKind
	{
		InvalidPath = 1,
	}

	/// <summary>
	/// An error of a copy (clone) operation, with its kind.
	/// </summary>
	internal class CloneException : Exception
	{
		private readonly CloneErrorKind kind;

		public CloneException(CloneErrorKind kind)
			: this(kind, "Invalid path.")
		{
		}

		public CloneException(CloneErrorKind kind, string message)
			: base(message)
		{
			this.kind = kind;
		}

		public CloneErrorKind Kind
		{
			get { return kind; }
		}
	}
}
