/*
 * Supplies two shared engines, one for the current user and one for the local machine, which
 * differ only in the store flag passed to the key stores in Bind. Bind stores the private key in
 * the registry when one exists, otherwise on the file system, and otherwise throws. Building and
 * validating chains use the default chain engine, with certificate checks run before and
 * path-length checks run after.
 */
namespace Rebex.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Security.Cryptography;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography.Pkcs;

	internal sealed class PersistentCertificateEngine : CertificateEngine
	{
		/// <summary>
		/// True for the machine engine and false for the user engine.
		/// </summary>
		private readonly bool useLocalMachineStore;

		public static CertificateEngine GetUser()
		{
			return user;
		}

		public static CertificateEngine GetMachine()
		{
			return machine;
		}

		private PersistentCertificateEngine(bool useLocalMachine)
		{
			this.useLocalMachineStore = useLocalMachine;
		}

		public override void Bind(Certificate certificate, PrivateKeyInfo privateKey, CertificateKeyParameters parameters)
		{
			// The registry is checked first, so on a platform that has both a registry and a file
			// system the key goes to the registry.
			if (WindowsPlatform.Registry)
			{
				RegistryKeyStore.Bind(certificate, privateKey, useLocalMachineStore);
			}
			else if (Platform.FileSystem)
			{
				FileKeyStore.BindToPersistentKeyContainer(privateKey, certificate.GetHashedCertData(), useLocalMachineStore);
			}
			else
			{
				throw new CryptographicException("Permanent bind is not supported on this platform.");
			}
		}

		public override CertificateChain BuildChain(Certificate certificate, IEnumerable<Certificate> extraStore)
		{
			CertificateChain chain;

			if (certificate == null)
				throw new ArgumentNullException("certificate");

			// A using block accepts a null resource, so a null extraStore passes a null store to
			// the internal overload. The wrapping store is disposed once the chain is built.
			using (CertificateStore store = (extraStore == null) ? null : new CertificateStore(extraStore))
			{
				chain = BuildChain(certificate, store);
			}

			return chain;
		}

		internal override CertificateChain BuildChain(Certificate certificate, CertificateStore extraStore)
		{
			if (certificate == null)
				throw new ArgumentNullException("certificate");

			ValidateCertificate(certificate);

			CertificateChain chain = CertificateChain.BuildFrom(certificate, extraStore, CertificateChain.GetDefaultEngine());

			// On UWP, a second build with the current-user engine is tried only when the default
			// chain has no root, and it is kept only if it is longer. For example, 1 certificate
			// against 3 keeps the current-user chain, and equal counts keep the default chain.
			if (Platform.UWP)
			{
				if (chain.RootCertificate == null)
				{
					CertificateChain twoChains = CertificateChain.BuildFrom(certificate, extraStore, CertificateChainEngine.CurrentUser);

					if (twoChains.Count > chain.Count)
						chain = twoChains;
				}
			}

			ValidatePathLength(certificate, chain);

			return chain;
		}

		public override ValidationResult Validate(CertificateChain chain, CertificateValidationParameters parameters)
		{
			if (chain == null)
				throw new ArgumentNullException("chain");

			ValidateCertificate(chain);

			// When parameters is null, validation runs with no options. The ServerName and Mode
			// values are not passed to chain.Validate here.
			ValidationOptions options = (parameters != null) ? parameters.Options : ValidationOptions.None;

			ValidationResult result = chain.Validate(null, options, CertificateChain.GetDefaultEngine());

			ValidatePathLength(chain, result);

			return result;
		}

		/// <summary>
		/// Static initializers run before the first static member access, so GetUser and GetMachine
		/// never return null.
		/// </summary>
		private static readonly CertificateEngine user = new PersistentCertificateEngine(false);
		private static readonly CertificateEngine machine = new PersistentCertificateEngine(true);
	}
}
