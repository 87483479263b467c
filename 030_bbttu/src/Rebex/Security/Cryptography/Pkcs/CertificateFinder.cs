/*
 * Finds the certificate chain that matches a CMS subject identifier, using either the issuer and
 * serial number or the subject key identifier. SpecificCertificateFinder first scans the chains it
 * was given. If none of them matches, it hands the query to Default. DefaultCertificateFinder
 * searches the caller's additional store first and then, unless it was built as additional-only,
 * the My, TrustedPeople and AddressBook system stores. It builds a chain from the first
 * certificate found.
 */
using System;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	public interface ICertificateFinder
	{
		CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additionalStore);
	}

	/// <summary>
	/// Creates <see cref="ICertificateFinder"/> implementations.
	/// </summary>
	public abstract class CertificateFinder
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated or subclassed from
		/// outside, so it only serves as a holder of the static finders.
		/// </summary>
		private CertificateFinder()
		{
		}

		/// <summary>
		/// Gets the default <see cref="ICertificateFinder"/> that searches the additional store and the system certificate stores.
		/// </summary>
		public static readonly ICertificateFinder Default = new DefaultCertificateFinder(false);
		/// <summary>
		/// Null searches only the additional store and returns null on a miss, never falling back
		/// to the system stores.
		/// </summary>
		internal static readonly ICertificateFinder Null = new DefaultCertificateFinder(true);

		/// <summary>
		/// Creates and returns an <see cref="ICertificateFinder"/> implementation for the specified <see cref="CertificateChain"/> objects.
		/// </summary>
		public static ICertificateFinder CreateFinder(params CertificateChain[] certificates)
		{
			return new SpecificCertificateFinder(certificates);
		}

		#region internal classes
		class SpecificCertificateFinder : ICertificateFinder
		{
			readonly CertificateChain[] certificates;

			public SpecificCertificateFinder(CertificateChain[] chains)
			{
				this.certificates = chains;
			}

			/// <summary>
			/// Every certificate of every supplied chain is tested in order, and the whole chain
			/// holding the first match is returned. When the chains are null or nothing matches,
			/// Default is consulted, so the system stores are searched as well.
			/// </summary>
			public CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				if (this.certificates != null)
				{
					for (int j = 0; j < this.certificates.Length; j++)
					{
						for (int i = 0; i < this.certificates[j].Count; i++)
						{
							switch (subjectIdentifier.Type)
							{
								case SubjectIdentifierType.IssuerAndSerialNumber:
									// Issuers are compared by the string forms of their
									// distinguished names.
									if (subjectIdentifier.Issuer.ToString() == this.certificates[j][i].GetIssuer().ToString() &&
										bbttu.Asn1Integer.xbtil(subjectIdentifier.SerialNumber, this.certificates[j][i].GetSerialNumber()))
									{
										return this.certificates[j];
									}
									break;

								case SubjectIdentifierType.SubjectKeyIdentifier:
									// certificate SKI
									byte[] ski = this.certificates[j][i].GetSubjectKeyIdentifier();
									byte[] ski2 = subjectIdentifier.SubjectKeyIdentifier;
									if (bbttu.Asn1Integer.xbtil(ski2, ski))
										return this.certificates[j];
									// For a certificate without its own subject key identifier,
									// two derived values are tried in turn: SHA-1 of the
									// GetPublicKey bytes, then SHA-1 of a PublicKeyInfo encoded
									// from the certificate's RSA parameters.
									if (ski == null)
									{
										HashingAlgorithm hash = new HashingAlgorithm(HashingAlgorithmId.SHA1);
										ski = hash.ComputeHash(this.certificates[j][i].GetPublicKey());
										if (bbttu.Asn1Integer.xbtil(ski2, ski))
											return this.certificates[j];

										PublicKeyInfo publicKey = new PublicKeyInfo(this.certificates[j][i].GetRSAParameters(false, true));
										ski = hash.ComputeHash(publicKey.Encode());
										if (bbttu.Asn1Integer.xbtil(ski2, ski))
											return this.certificates[j];
									}
									break;
							}
						}
					}
				}

				return CertificateFinder.Default.Find(subjectIdentifier, additional);
			}
		}

		class DefaultCertificateFinder : ICertificateFinder
		{
			readonly bool additionalOnly;

			public DefaultCertificateFinder(bool additionalOnly)
			{
				this.additionalOnly = additionalOnly;
			}

			/// <summary>
			/// The additional store is checked before any system store, so a match there wins even
			/// if a system store holds the same certificate.
			/// </summary>
			public CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				if (additional != null)
				{
					CertificateChain chain = TryFind(additional, subjectIdentifier, additional);
					if (chain != null)
						return chain;
				}

				if (this.additionalOnly)
					return null;

				// The stores are searched in this order, and the first hit ends the search.
				CertificateStoreName[] stores = new CertificateStoreName[]
				{
					CertificateStoreName.My,
					CertificateStoreName.TrustedPeople,
					CertificateStoreName.AddressBook,
				};

				for (int i = 0; i < stores.Length; i++)
				{
					// A store that does not exist is skipped rather than opened.
					if (CertificateStore.Exists(stores[i]))
					{
						// The using block disposes each opened store, including on the early
						// return.
						using (CertificateStore store = new CertificateStore(stores[i]))
						{
							CertificateChain chain = TryFind(store, subjectIdentifier, additional);
							if (chain != null)
								return chain;
						}
					}
				}

				return null;
			}

			private static CertificateChain TryFind(CertificateStore store, SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				DistinguishedName issuer = subjectIdentifier.Issuer;
				byte[] serial = subjectIdentifier.SerialNumber;
				byte[] ski = subjectIdentifier.SubjectKeyIdentifier;
				Certificate[] certificates;
				// Any type other than IssuerAndSerialNumber is treated as a subject key identifier
				// search.
				if (subjectIdentifier.Type == SubjectIdentifierType.IssuerAndSerialNumber)
				{
					certificates = store.FindCertificates(issuer, serial, CertificateFindOptions.None);
				}
				else
				{
					certificates = store.FindCertificates(CertificateFindType.SubjectKeyIdentifier, ski, CertificateFindOptions.None);
				}

				// Only the first match is used, and the additional store is passed to BuildChain
				// along with it.
				if (certificates.Length > 0)
					return CertificateEngine.GetInstance().BuildChain(certificates[0], additional);

				return null;
			}
		}
		#endregion

	}
}
