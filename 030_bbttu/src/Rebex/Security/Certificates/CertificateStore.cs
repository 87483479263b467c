namespace Rebex.Security.Certificates
{
	using System;
	using System.Collections.Generic;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using bbttu;

	/// <summary>
	/// Represents a certificate store: a system store of the current user (on .NET's <see cref="X509Store"/>),
	/// or a volatile store holding given certificates in memory.
	/// </summary>
	public class CertificateStore : IDisposable
	{
		private readonly X509Store store;
		private readonly List<Certificate> certificates;

		/// <summary>
		/// Creates a volatile store holding the certificates.
		/// </summary>
		public CertificateStore(IEnumerable<Certificate> certificates)
		{
			if (certificates == null)
				throw new ArgumentNullException("certificates");
			this.certificates = new List<Certificate>(certificates);
		}

		/// <summary>
		/// Opens the current user's system store of the given name (read-only).
		/// </summary>
		public CertificateStore(CertificateStoreName name)
		{
			this.store = new X509Store(ToStoreName(name), StoreLocation.CurrentUser);
			this.store.Open(OpenFlags.ReadOnly);
		}

		/// <summary>
		/// Gets a value indicating whether the store lives only in memory.
		/// </summary>
		public bool IsVolatile
		{
			get { return this.store == null; }
		}

		/// <summary>
		/// Returns a value indicating whether the current user's system store of the given name exists.
		/// </summary>
		public static bool Exists(CertificateStoreName name)
		{
			X509Store store = new X509Store(ToStoreName(name), StoreLocation.CurrentUser);
			try
			{
				store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
				return true;
			}
			catch (CryptographicException)
			{
				return false;
			}
			finally
			{
				store.Close();
			}
		}

		/// <summary>
		/// Finds the certificates of the issuer and serial number (in encoded byte order).
		/// </summary>
		public Certificate[] FindCertificates(DistinguishedName issuer, byte[] serialNumber, CertificateFindOptions options)
		{
			if (issuer == null)
				throw new ArgumentNullException("issuer");
			if (serialNumber == null)
				throw new ArgumentNullException("serialNumber");

			List<Certificate> found = new List<Certificate>();
			foreach (Certificate cert in GetCertificates())
			{
				if (issuer.Equals(cert.GetIssuer()) && Asn1Integer.xbtil(serialNumber, cert.GetSerialNumber()) && Matches(cert, options))
					found.Add(cert);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Finds the certificates whose subject key identifier is the given byte array.
		/// </summary>
		public Certificate[] FindCertificates(CertificateFindType findType, object value, CertificateFindOptions options)
		{
			if (findType != CertificateFindType.SubjectKeyIdentifier)
				throw new ArgumentException("Unsupported find type.", "findType");
			byte[] ski = value as byte[];
			if (ski == null)
				throw new ArgumentException("A subject key identifier must be a byte array.", "value");

			List<Certificate> found = new List<Certificate>();
			foreach (Certificate cert in GetCertificates())
			{
				if (Asn1Integer.xbtil(ski, cert.GetSubjectKeyIdentifier()) && Matches(cert, options))
					found.Add(cert);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Returns the certificates of the store.
		/// </summary>
		internal IEnumerable<Certificate> GetCertificates()
		{
			if (this.store == null)
				return this.certificates;

			List<Certificate> list = new List<Certificate>();
			foreach (X509Certificate2 cert in this.store.Certificates)
				list.Add(new Certificate(cert));
			return list;
		}

		private static bool Matches(Certificate cert, CertificateFindOptions options)
		{
			if ((options & CertificateFindOptions.HasPrivateKey) != 0 && !cert.HasPrivateKey)
				return false;

			if ((options & CertificateFindOptions.IsTimeValid) != 0)
			{
				DateTime now = DateTime.Now;
				if (now < cert.X509.NotBefore || now > cert.X509.NotAfter)
					return false;
			}

			if ((options & CertificateFindOptions.ClientAuthentication) != 0 && !HasUsage(cert, "1.3.6.1.5.5.7.3.2"))
				return false;

			if ((options & CertificateFindOptions.ServerAuthentication) != 0 && !HasUsage(cert, "1.3.6.1.5.5.7.3.1"))
				return false;

			return true;
		}

		/// <summary>
		/// A certificate without an enhanced key usage extension may be used for any purpose.
		/// </summary>
		private static bool HasUsage(Certificate cert, string oid)
		{
			foreach (X509Extension extension in cert.X509.Extensions)
			{
				X509EnhancedKeyUsageExtension usage = extension as X509EnhancedKeyUsageExtension;
				if (usage == null)
					continue;
				foreach (Oid item in usage.EnhancedKeyUsages)
				{
					if (item.Value == oid)
						return true;
				}
				return false;
			}
			return true;
		}

		private static StoreName ToStoreName(CertificateStoreName name)
		{
			switch (name)
			{
				case CertificateStoreName.AddressBook: return StoreName.AddressBook;
				case CertificateStoreName.AuthRoot: return StoreName.AuthRoot;
				case CertificateStoreName.CertificateAuthority: return StoreName.CertificateAuthority;
				case CertificateStoreName.Disallowed: return StoreName.Disallowed;
				case CertificateStoreName.My: return StoreName.My;
				case CertificateStoreName.Root: return StoreName.Root;
				case CertificateStoreName.TrustedPeople: return StoreName.TrustedPeople;
				case CertificateStoreName.TrustedPublisher: return StoreName.TrustedPublisher;
				default: throw new ArgumentException("Unsupported certificate store name.", "name");
			}
		}

		/// <summary>
		/// Closes the system store.
		/// </summary>
		public void Dispose()
		{
			if (this.store != null)
				this.store.Close();
		}
	}
}
