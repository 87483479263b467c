/*
 * Accumulates signature and certificate validation problems as bit flags. The internal methods
 * only OR flags in, so a flag is never cleared once set, and Valid stays true only while no
 * signature flag is set.
 */
namespace Rebex.Security.Cryptography.Pkcs
{
	public class SignatureValidationResult
	{
		private SignatureValidationStatus status;
		private Rebex.Security.Certificates.ValidationStatus certificateStatus;
		public SignatureValidationStatus Status
		{
			get
			{
				return this.status;
			}
		}
		public Rebex.Security.Certificates.ValidationStatus CertificateValidationStatus
		{
			get
			{
				return this.certificateStatus;
			}
		}
		public bool Valid
		{
			get
			{
				return this.status == SignatureValidationStatus.None;
			}
		}
		internal void vybsj(SignatureValidationStatus flags)
		{
			this.status |= flags;
		}
		/// <summary>
		/// Merges another result by ORing both of its flag sets into this one.
		/// </summary>
		internal void enwus(SignatureValidationResult other)
		{
			this.status |= other.status;
			this.certificateStatus |= other.certificateStatus;
		}
		/// <summary>
		/// The certificate flags are copied in even when the certificate result is valid. Only an
		/// invalid result also adds CertificateNotValid, which makes Valid false.
		/// </summary>
		internal void kkcgl(Rebex.Security.Certificates.ValidationResult result)
		{
			this.certificateStatus |= result.Status;
			if (!result.Valid)
			{
				this.status |= SignatureValidationStatus.CertificateNotValid;
			}
		}
		internal SignatureValidationResult()
		{
		}
	}
}
