namespace Rebex.Security.Certificates
{
	using System;
	using System.Collections.Generic;
	using System.Security.Cryptography.X509Certificates;
	using Rebex.Internal;
	using Rebex.Security.Cryptography.Pkcs;

	/// <summary>
	/// Represents a certificate chain, the end certificate first. Building and validation hand on to .NET's
	/// <see cref="X509Chain"/>.
	/// </summary>
	public class CertificateChain
	{
		private readonly List<Certificate> certificates = new List<Certificate>();

		private CertificateChain()
		{
		}

		/// <summary>
		/// Gets the number of certificates in the chain.
		/// </summary>
		public int Count
		{
			get { return this.certificates.Count; }
		}

		/// <summary>
		/// Gets the certificate at the index (0 is the end certificate).
		/// </summary>
		public Certificate this[int index]
		{
			get { return this.certificates[index]; }
		}

		/// <summary>
		/// Gets the root certificate (the last one when it is self-issued), or null when the chain does not reach a root.
		/// </summary>
		public Certificate RootCertificate
		{
			get
			{
				if (this.certificates.Count == 0)
					return null;
				Certificate last = this.certificates[this.certificates.Count - 1];
				return last.GetIssuer().Equals(last.GetSubject()) ? last : null;
			}
		}

		/// <summary>
		/// Gets the engine chains are built with by default.
		/// </summary>
		internal static CertificateChainEngine GetDefaultEngine()
		{
			return CertificateChainEngine.CurrentUser;
		}

		/// <summary>
		/// Builds the chain of the certificate from the system stores of the engine's location and the extra store (or null).
		/// </summary>
		internal static CertificateChain BuildFrom(Certificate certificate, CertificateStore extraStore, CertificateChainEngine engine)
		{
			X509Chain x509 = CreateChain(engine, extraStore == null ? null : extraStore.GetCertificates());
			// Only the path is wanted here; validation is Validate's.
			x509.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			x509.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
			x509.Build(certificate.X509);

			CertificateChain chain = new CertificateChain();
			chain.certificates.Add(certificate);
			for (int i = 1; i < x509.ChainElements.Count; i++)
				chain.certificates.Add(new Certificate(x509.ChainElements[i].Certificate));
			return chain;
		}

		/// <summary>
		/// Validates the chain (and the end certificate's name against serverName unless it is null).
		/// </summary>
		internal ValidationResult Validate(string serverName, ValidationOptions options, CertificateChainEngine engine)
		{
			if (this.certificates.Count == 0)
				throw new CertificateException("Certificate chain is empty.");

			X509Chain x509 = CreateChain(engine, this.certificates.GetRange(1, this.certificates.Count - 1));
			x509.ChainPolicy.RevocationMode = X509RevocationMode.Online;
			x509.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
			x509.Build(this.certificates[0].X509);

			ValidationStatus status = 0;
			foreach (X509ChainStatus item in x509.ChainStatus)
				status |= ToStatus(item.Status);

			if (serverName != null && !MatchesName(this.certificates[0].X509, serverName))
				status |= ValidationStatus.CnNotMatch;

			return new ValidationResult(status);
		}

		private static X509Chain CreateChain(CertificateChainEngine engine, IEnumerable<Certificate> extra)
		{
			X509Chain x509 = new X509Chain(engine == CertificateChainEngine.LocalMachine);
			if (extra != null)
			{
				foreach (Certificate cert in extra)
					x509.ChainPolicy.ExtraStore.Add(cert.X509);
			}
			return x509;
		}

		private static bool MatchesName(X509Certificate2 cert, string serverName)
		{
			string dns = cert.GetNameInfo(X509NameType.DnsFromAlternativeName, false);
			if (string.IsNullOrEmpty(dns))
				dns = cert.GetNameInfo(X509NameType.DnsName, false);
			return string.Equals(dns, serverName, StringComparison.OrdinalIgnoreCase);
		}

		private static ValidationStatus ToStatus(X509ChainStatusFlags flags)
		{
			ValidationStatus status = 0;
			if ((flags & (X509ChainStatusFlags.NotTimeValid | X509ChainStatusFlags.NotTimeNested)) != 0)
				status |= ValidationStatus.TimeNotValid;
			if ((flags & X509ChainStatusFlags.Revoked) != 0)
				status |= ValidationStatus.Revoked;
			if ((flags & X509ChainStatusFlags.NotSignatureValid) != 0)
				status |= ValidationStatus.SignatureNotValid;
			if ((flags & X509ChainStatusFlags.NotValidForUsage) != 0)
				status |= ValidationStatus.WrongUsage;
			if ((flags & X509ChainStatusFlags.UntrustedRoot) != 0)
				status |= ValidationStatus.RootNotTrusted;
			if ((flags & (X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation)) != 0)
				status |= ValidationStatus.UnknownRevocationStatus;
			if ((flags & X509ChainStatusFlags.PartialChain) != 0)
				status |= ValidationStatus.IncompleteChain;
			if ((flags & X509ChainStatusFlags.InvalidBasicConstraints) != 0)
				status |= ValidationStatus.PathLengthExceeded;
			if (status == 0 && flags != X509ChainStatusFlags.NoError)
				status |= ValidationStatus.UnknownError;
			return status;
		}
	}

	/// <summary>
	/// Builds, binds and validates certificates.
	/// </summary>
	public abstract class CertificateEngine
	{
		/// <summary>
		/// Gets the engine of the current user's stores.
		/// </summary>
		public static CertificateEngine GetInstance()
		{
			return PersistentCertificateEngine.GetUser();
		}

		/// <summary>
		/// Binds the private key to the certificate.
		/// </summary>
		public abstract void Bind(Certificate certificate, PrivateKeyInfo privateKey, CertificateKeyParameters parameters);

		/// <summary>
		/// Builds the chain of the certificate, using the extra certificates (or null).
		/// </summary>
		public abstract CertificateChain BuildChain(Certificate certificate, IEnumerable<Certificate> extraStore);

		internal abstract CertificateChain BuildChain(Certificate certificate, CertificateStore extraStore);

		/// <summary>
		/// Validates the chain.
		/// </summary>
		public abstract ValidationResult Validate(CertificateChain chain, CertificateValidationParameters parameters);

		/// <summary>
		/// Throws when the certificate holds no data (an empty instance of the decoder).
		/// </summary>
		internal static void ValidateCertificate(Certificate certificate)
		{
			if (!certificate.IsLoaded)
				throw new CertificateException("Certificate is not loaded.");
		}

		/// <summary>
		/// Throws when the chain is empty or holds a certificate without data.
		/// </summary>
		internal static void ValidateCertificate(CertificateChain chain)
		{
			if (chain.Count == 0)
				throw new CertificateException("Certificate chain is empty.");
			for (int i = 0; i < chain.Count; i++)
				ValidateCertificate(chain[i]);
		}

		/// <summary>
		/// Throws when a certificate authority of the built chain allows fewer certificates below it than it has.
		/// </summary>
		internal static void ValidatePathLength(Certificate certificate, CertificateChain chain)
		{
			if (PathLengthExceeded(chain))
				throw new CertificateException("Certificate path length constraint exceeded.");
		}

		/// <summary>
		/// Marks the result when a certificate authority of the chain allows fewer certificates below it than it has.
		/// </summary>
		internal static void ValidatePathLength(CertificateChain chain, ValidationResult result)
		{
			if (PathLengthExceeded(chain))
				result.Add(ValidationStatus.PathLengthExceeded);
		}

		/// <summary>
		/// A path length constraint counts the intermediate certificates below the authority (not the end certificate).
		/// </summary>
		private static bool PathLengthExceeded(CertificateChain chain)
		{
			for (int i = 1; i < chain.Count; i++)
			{
				foreach (X509Extension extension in chain[i].X509.Extensions)
				{
					X509BasicConstraintsExtension constraints = extension as X509BasicConstraintsExtension;
					if (constraints != null && constraints.HasPathLengthConstraint && i - 1 > constraints.PathLengthConstraint)
						return true;
				}
			}
			return false;
		}
	}
}
