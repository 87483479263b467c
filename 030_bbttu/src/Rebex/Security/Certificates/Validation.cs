namespace Rebex.Security.Certificates
{
	using System;

	/// <summary>
	/// Problems found when validating a certificate chain.
	/// </summary>
	[Flags]
	public enum ValidationStatus : long
	{
		/// <summary>A certificate is outside its validity period.</summary>
		TimeNotValid = 0x1,

		/// <summary>A certificate is revoked.</summary>
		Revoked = 0x2,

		/// <summary>A certificate's signature does not verify.</summary>
		SignatureNotValid = 0x4,

		/// <summary>A certificate is not valid for the usage.</summary>
		WrongUsage = 0x8,

		/// <summary>The chain ends in a root that is not trusted.</summary>
		RootNotTrusted = 0x10,

		/// <summary>The revocation status of a certificate could not be found out.</summary>
		UnknownRevocationStatus = 0x20,

		/// <summary>The chain does not reach a root.</summary>
		IncompleteChain = 0x40,

		/// <summary>The server name does not match the certificate.</summary>
		CnNotMatch = 0x80,

		/// <summary>A certificate authority has more certificates below it than its path length constraint allows.</summary>
		PathLengthExceeded = 0x100,

		/// <summary>Another problem.</summary>
		UnknownError = 0x80000000,
	}

	/// <summary>
	/// Options of certificate validation.
	/// </summary>
	[Flags]
	public enum ValidationOptions : long
	{
		/// <summary>Full validation.</summary>
		None = 0,
	}

	/// <summary>
	/// The role the certificate is validated for.
	/// </summary>
	internal enum ValidationRole
	{
		Client = 0,
	}

	/// <summary>
	/// Result of certificate validation.
	/// </summary>
	public class ValidationResult
	{
		private ValidationStatus status;

		internal ValidationResult(ValidationStatus status)
		{
			this.status = status;
		}

		/// <summary>
		/// Gets the problems found.
		/// </summary>
		public ValidationStatus Status
		{
			get { return this.status; }
		}

		/// <summary>
		/// Gets a value indicating whether no problem was found.
		/// </summary>
		public bool Valid
		{
			get { return this.status == 0; }
		}

		internal void Add(ValidationStatus flags)
		{
			this.status |= flags;
		}
	}
}
