using System;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	///     Represents the result of revocation check.
	/// </summary>
	public class RevocationCheckResult
	{
		/// <summary>
		///     Gets the revocation status represented by this instance.
		/// </summary>
		public RevocationCheckStatus Status {get;
			private set;}

		/// <summary>
		///     If the revocation status is <see cref="RevocationCheckStatus.Revoked" />, this property gets
		///     the date the certificate was revoked. Otherwise this property returns
		///     <see langword="null" />.
		/// </summary>
		/// <remarks>
		///     This property returns the revocation date as listed in CRL. Note that the revocation date
		///     may not accurately indicate when the private key of the certificate was compromise, because
		///     issuing of a new CRL might have been delayed.
		/// </remarks>
		public DateTime? RevocationDate
		{
			get {
				// info is set only by the constructor that takes a revoked entry, so every other
				// result gives null here.
				RevokedCertificate certificate = info;
				if (certificate != null)
					return info.RevocationDate;
				return null;
			}
		}

		/// <summary>
		///     If the revocation status is <see cref="RevocationCheckStatus.Revoked" />, this property gets
		///     the reason for revocation. Otherwise this property returns
		///     <see langword="null" />.
		/// </summary>
		public RevocationReason? RevocationReason
		{
			get {
				RevokedCertificate certificate = info;
				// Like the date, the reason comes from the stored entry and is null for results
				// built from a status alone.
				return certificate != null ? (RevocationReason?)certificate.GetRevocationReason() : null;
			}
		}

		/// <summary>
		///     Creates the instance of <see cref="RevocationCheckResult" /> class.
		/// </summary>
		internal RevocationCheckResult(RevocationCheckStatus status)
		{
			this.Status = status;
		}

		/// <summary>
		///     Creates the instance of <see cref="RevocationCheckResult" /> class.
		/// </summary>
		internal RevocationCheckResult(RevokedCertificate info)
		{
			// A result built from an entry always reports Revoked. The status-only constructor
			// leaves info null.
			this.Status = RevocationCheckStatus.Revoked;
			this.info = info;
		}

		private RevokedCertificate info;
	}
}
