namespace bbttu
{
	using System;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Provides initialization information about secret agreement algorithm implementation.
	/// </summary>
	internal class SecretAgreementAlgorithmInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SecretAgreementAlgorithmInfo"/> class.
		/// </summary>
		/// <param name="name">Name of the algorithm.</param>
		/// <param name="algorithmTag">Tag of the algorithm.</param>
		/// <param name="bCryptAlgorithmName">Name of the CNG algorithm.</param>
		/// <param name="asymmetricKeyAlgorithmId">ID of the corresponding asymmetric key algorithm.</param>
		/// <exception cref="ArgumentNullException"><paramref name="bCryptAlgorithmName"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="name"/> is <b>null</b> or an empty string.
		/// -or-
		/// <paramref name="algorithmTag"/> is not specified and <paramref name="bCryptAlgorithmName"/> is not one of
		/// the supported CNG algorithm names.
		/// -or-
		/// Value of <paramref name="asymmetricKeyAlgorithmId"/> is not defined in <see cref="AsymmetricKeyAlgorithmId"/>
		/// enumeration.
		/// </exception>
		public SecretAgreementAlgorithmInfo(string name, pcwpp algorithmTag, ooipp bCryptAlgorithmName, AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId)
		{
			// The CNG name is checked before the display name, so a null CNG name is reported as
			// ArgumentNullException even when the name is also missing.
			if (bCryptAlgorithmName == null)
				throw new ArgumentNullException(nameof(bCryptAlgorithmName));
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("name");
			// Only the tag pcwpp.cadsb is restricted; with it, the CNG name must be one of the two
			// accepted by IsSecretAgreementAlgorithm, while any other tag accepts any non-null CNG
			// name.
			if (algorithmTag == pcwpp.cadsb
			    && !IsSecretAgreementAlgorithm(bCryptAlgorithmName))
				throw new ArgumentException(nameof(algorithmTag));
			// Enum.IsDefined rejects integers cast to the enum type that have no named member.
			if (!Enum.IsDefined(typeof(AsymmetricKeyAlgorithmId), asymmetricKeyAlgorithmId))
				throw new ArgumentException("asymmetricKeyAlgorithmId");

			this.Name = name;
			this.AlgorithmTag = algorithmTag;
			this.AsymmetricKeyAlgorithmId = asymmetricKeyAlgorithmId;
			// BlockLength is computed from the tag once here, so it stays consistent with
			// AlgorithmTag because neither has a public setter.
			this.BlockLength = jmwtb.safsa(algorithmTag);
			this.bCryptAlgorithmName = bCryptAlgorithmName;
		}

		private static bool IsSecretAgreementAlgorithm(ooipp algorithmName) =>
			algorithmName.Equals(ooipp.agaep) || algorithmName.Equals(ooipp.iarph);
		
		/// <summary>
		/// The name of the secret agreement algorithm registration.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Tag of the algorithm.
		/// </summary>
		public pcwpp AlgorithmTag { get; private set; }

		/// <summary>
		/// Tag derived from the algorithm tag.
		/// </summary>
		public pcwpp BlockLength { get; private set; }

		/// <summary>
		/// Name of the corresponding CNG algorithm.
		/// </summary>
		public ooipp bCryptAlgorithmName { get; private set; }

		/// <summary>
		/// ID of the corresponding asymmetric key algorithm.
		/// </summary>
		public AsymmetricKeyAlgorithmId AsymmetricKeyAlgorithmId { get; private set; }

		/// <summary>The name, as the curve-keyed formatters read it.</summary>
		public string pldrm => Name;

		/// <summary>The tag, as the key blob formatters read it.</summary>
		public pcwpp fnjba => AlgorithmTag;

		/// <summary>The CNG algorithm name, as the algorithm descriptor reads it.</summary>
		public ooipp lrlrh => bCryptAlgorithmName;

		/// <summary>The key algorithm, as the algorithm descriptor and key formatters read it.</summary>
		public AsymmetricKeyAlgorithmId uikca => AsymmetricKeyAlgorithmId;

		/// <summary>
		/// Gets a <see cref="string"/> that represents this <see cref="SecretAgreementAlgorithmInfo"/>.
		/// </summary>
		public override string ToString()
		{
			// Only the name is included in the text; the tag and CNG name do not affect it.
			return lvfcm.rrtbw("Name: {0}", new object[] { Name });
		}
	}
}
