namespace Rebex.Security.Certificates
{
	using Rebex.Internal;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Represents a collection of <c>Certificate</c> items.
	/// </summary>
	public class CertificateCollection : CryptographicCollection<Certificate>, bbttu.dghzq
	{
		/// <summary>
		/// Initializes a new instance. This collection has default growing properties.
		/// </summary>
		public CertificateCollection() : base(bbttu.txldd.jjqjw)
		{
		}

		/// <summary>
		/// isSet chooses between the set and the sequence list type for certificates read from
		/// encoded data.
		/// </summary>
		internal CertificateCollection(bool isSet) : base(isSet ? bbttu.txldd.rbsae : bbttu.txldd.jjqjw)
		{
		}

		bbttu.dghzq bbttu.dghzq.imspx(bbttu.txldd ignored, bool ignored2, int ignored3)
		{
			// Appends an empty certificate and returns it so the caller can fill it in place. The
			// arguments are ignored.
			Certificate cert = new Certificate();
			this.oueph.Add(cert);
			return cert;
		}

		/// <summary>
		/// Matches by raw certificate bytes, not by reference, so an equal certificate loaded
		/// separately is found. A null certificate returns false.
		/// </summary>
		internal bool Contains(Certificate certificate)
		{
			// The loop body runs at most once and acts only as a null guard.
			while (certificate != null)
			{
				byte[] certData = certificate.GetRawCertData();

				for (int i = 0; i < this.Count; i++)
				{
					if (bbttu.Asn1Integer.xbtil(certData, this[i].GetRawCertData()))
						return true;
				}

				break;
			}

			return false;
		}
	}

	/// <summary>
	/// Represents the set of parameters for <c>Certificate.Validate()</c> routine. See this method for details.
	/// </summary>
	public class CertificateValidationParameters
	{
		ValidationOptions validationOptions;
		ValidationRole validationMode;
		string serverName;

		/// <summary>
		/// Sets the options for certificate validation. See <c>ValidationOptions</c> for details.
		/// </summary>
		public ValidationOptions Options
		{
			get { return validationOptions; }
			set { validationOptions = value; }
		}

		internal ValidationRole Mode
		{
			get { return validationMode; }
			set { validationMode = value; }
		}

		/// <summary>
		/// Sets the server name (expected CERT HOSTNAME) to be validated against subjectAlternativeName (or subject field).
		/// </summary>
		public string ServerName
		{
			get { return serverName; }
			set { serverName = value; }
		}

		/// <summary>
		/// Mode can only be set internally. The public constructor defaults to no options, no
		/// server name and the Client role.
		/// </summary>
		internal CertificateValidationParameters(ValidationOptions options, string serverName, ValidationRole mode)
		{
			this.Options = options;
			this.ServerName = serverName;
			this.Mode = mode;
		}

		/// <summary>
		/// Initializes a new instance of the <c>CertificateValidationParameters</c> class with default state for all properties.
		/// </summary>
		public CertificateValidationParameters() : this(ValidationOptions.None, null, ValidationRole.Client)
		{
		}
	}
}
