namespace Rebex.Internal
{
	using System;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography;
	using Rebex.Security.Cryptography.Pkcs;

	/// <summary>
	/// Hash that identifies a certificate: SHA-1 of its DER encoding (the thumbprint).
	/// </summary>
	internal static class CertificateHash
	{
		public static byte[] Compute(X509Certificate2 certificate)
		{
			return HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA1, certificate.RawData);
		}
	}

	/// <summary>
	/// What the platform offers for keeping keys.
	/// </summary>
	internal static class Platform
	{
		/// <summary>
		/// Gets a value indicating whether keys can be kept in files (.NET keeps a CSP key container there
		/// where the system has no other place).
		/// </summary>
		public static bool FileSystem
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this is a Universal Windows Platform application (never on .NET Framework and Mono).
		/// </summary>
		public static bool UWP
		{
			get { return false; }
		}
	}

	/// <summary>
	/// Windows facts.
	/// </summary>
	internal static class WindowsPlatform
	{
		/// <summary>
		/// Gets a value indicating whether keys are kept by Windows (its key containers and certificate stores).
		/// </summary>
		public static bool Registry
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}
	}

	/// <summary>
	/// Binds a private key to a certificate in the Windows certificate store ("My" of the user or machine):
	/// the key goes to a persistent key container, the certificate with it to the store.
	/// </summary>
	internal static class RegistryKeyStore
	{
		public static void Bind(Certificate certificate, PrivateKeyInfo privateKey, bool machine)
		{
			X509Certificate2 cert = new X509Certificate2(certificate.GetRawCertData());
			cert.PrivateKey = FileKeyStore.BindToPersistentKeyContainer(privateKey, certificate.GetHashedCertData(), machine);

			X509Store store = new X509Store(StoreName.My, machine ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			try
			{
				store.Add(cert);
			}
			finally
			{
				store.Close();
			}
		}
	}

	/// <summary>
	/// Keeps a private key in a persistent CSP key container named after the certificate hash.
	/// </summary>
	internal static class FileKeyStore
	{
		public static AsymmetricAlgorithm BindToPersistentKeyContainer(PrivateKeyInfo privateKey, byte[] certificateHash, bool machine)
		{
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");

			StringBuilder name = new StringBuilder();
			foreach (byte b in certificateHash)
				name.Append(b.ToString("x2"));

			CspParameters parameters = new CspParameters();
			parameters.KeyContainerName = name.ToString();
			if (machine)
				parameters.Flags = CspProviderFlags.UseMachineKeyStore;

			switch (privateKey.KeyKind)
			{
				case KeyAlgorithm.RSA:
					parameters.ProviderType = 1; // PROV_RSA_FULL
					RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(parameters);
					rsa.PersistKeyInCsp = true;
					rsa.ImportParameters(privateKey.GetRSAParameters());
					return rsa;

				case KeyAlgorithm.DSA:
					parameters.ProviderType = 13; // PROV_DSS_DH
					DSACryptoServiceProvider dsa = new DSACryptoServiceProvider(parameters);
					dsa.PersistKeyInCsp = true;
					dsa.ImportParameters(privateKey.GetDSAParameters());
					return dsa;

				default:
					throw new CryptographicException("Only RSA and DSA keys can be kept in a key container.");
			}
		}
	}
}
