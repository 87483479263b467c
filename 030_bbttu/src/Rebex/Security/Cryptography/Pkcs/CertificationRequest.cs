#region Using directives

using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

using Rebex.Security.Certificates;

using bbttu;

#endregion

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a PKCS #10 certification request used to request certification from a certificate
	/// authority (CA).
	/// </summary>
	/// <example>
	/// The example shows how to create a certificate request for a new private key.
	/// <code source="..\..\Samples\Security.Cryptography.Pkcs\CSharp\createcertrequest.cs" lang="cs"/>
	/// <code source="..\..\Samples\Security.Cryptography.Pkcs\VisualBasic\createcertrequest.vb" lang="vbnet"/>
	/// </example>
	/// <threadsafety static="true" instance="false"/>
	public class CertificationRequest : dghzq
	{
		private vkcao tbsRequestCache;
		private AlgorithmIdentifier digestAlgorithm;
		private Asn1BitString signature;
		private CertificationRequestInfo certificationRequestInfo;
		private DistinguishedName subject;
		private CertificateExtensionCollection extensions;

		/// <summary>
		/// Gets the information about the requested certificate, including the public key, subject distinguished
		/// name, and set of attributes.
		/// </summary>
		/// <value>The <see cref="PublicKeyInfo"/> structure containing information about the requested
		/// certificate.</value>
		public PublicKeyInfo PublicKey
		{
			get
			{
				return certificationRequestInfo.PublicKeyInfo;
			}
		}

		/// <summary>
		/// Gets the information about the requested certificate, including the public key, subject distinguished
		/// name, and set of attributes. This property is obsolete and should be replaced with <see cref="PublicKey"/>.
		/// </summary>
		/// <value>The <see cref="PublicKeyInfo"/> structure containing information about the requested
		/// certificate.</value>
		[Obsolete("This property has been deprecated and will be removed. Use PublicKey property instead.", true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public SubjectPublicKeyInfo PublicKeyInfo
		{
			get
			{
				throw new NotSupportedException("This property is no longer supported. Use PublicKey property instead.");
			}
		}

		/// <summary>
		/// Gets the subject distinguished name encoded in the certification request.
		/// </summary>
		/// <value>The <b>Subject</b> distinguished name as a <see cref="DistinguishedName"/> object.</value>
		public DistinguishedName Subject
		{
			get
			{
				return subject;
			}
		}

		/// <summary>
		/// Gets all alternative hostnames defined in the request.
		/// </summary>
		/// <returns>The array containing all alternative subject DNS entries.</returns>
		public string[] GetAlternativeHostnames()
		{
			CertificateExtension subjectAlternativeNameExt = null;
			for (int i = 0; i < extensions.Count; i++)
			{
				if (extensions[i].Oid == "2.5.29.17")
				{
					subjectAlternativeNameExt = extensions[i];
					break;
				}
			}
			if (subjectAlternativeNameExt == null)
				return null;

			AlternativeNameCollection val = new AlternativeNameCollection();
			DerDecoder.wwyqv(val, subjectAlternativeNameExt.Value);

			System.Collections.ArrayList cns = new System.Collections.ArrayList();

			// DNS names are added before IP addresses, so the result lists all host names first.
			string[] hosts = val.dqtva(jkigh.izgnp);
			foreach (string host in hosts)
				cns.Add(host);

			System.Net.IPAddress[] ips = val.frhuh();
			foreach(System.Net.IPAddress ip in ips)
				cns.Add(ip.ToString());

			// The method returns null, never an empty array, both when the extension is missing
			// and when it holds no DNS or IP entries.
			if(cns.Count > 0)
				return (string[])cns.ToArray(typeof(string));
			return null;
		}

		/// <summary>
		/// Gets the set of attributes encoded in the certification request.
		/// </summary>
		/// <value>The <see cref="CryptographicAttributeCollection"/> instance containing the set of attributes.</value>
		public CryptographicAttributeCollection Attributes
		{
			get
			{
				return certificationRequestInfo.Attributes;
			}
		}

		/// <summary>
		/// Gets the collection of certificate extensions encoded in one of the certification request's attribute
		/// values or a new collection of extensions that will be encoded in one of the certification request's attributes
		/// when the request is signed.
		/// </summary>
		/// <value>The <see cref="CertificateExtensionCollection"/> instance containing the set of certificate extensions.</value>
		public CertificateExtensionCollection CertificateExtensions
		{
			get
			{
				return extensions;
			}
		}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="CertificationRequest"/> class.
		/// </summary>
		/// <param name="subject">The subject distinguished name.</param>
		/// <param name="publicKey">The public key to be certified.</param>
		/// <exception cref="ArgumentNullException">A parameter is a null reference.</exception>
		public CertificationRequest(DistinguishedName subject, PublicKeyInfo publicKey)
		{
			if (subject == null)
				throw new ArgumentNullException("subject");

			if (publicKey == null)
				throw new ArgumentNullException("publicKey");

			this.certificationRequestInfo = new CertificationRequestInfo();
			this.certificationRequestInfo.Subject = subject;
			this.certificationRequestInfo.PublicKeyInfo = publicKey;

			this.subject = subject;
			this.extensions = new CertificateExtensionCollection();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="CertificationRequest"/> class.
		/// </summary>
		/// <param name="request">The certification request in an encoded form. It can
		/// be either Base64-encoded PKCS #10 request, NEW CERTIFICATE REQUEST, or
		/// binary PKCS #10 structure.</param>
		/// <exception cref="ArgumentNullException">
		///		<para>A parameter is a null reference.</para></exception>
		/// <exception cref="ArgumentException">
		///		<para>The length of the <i>request</i> is 0.</para></exception>
		/// <exception cref="CryptographicException"><para>The length of the
		///		<i>request</i> is not 0, but the content does not represent a valid encoding.</para></exception>
		public CertificationRequest(byte[] request)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			if (request.Length == 0)
				throw new ArgumentException("No data.", "request");

			// A first byte of 0x30 (the DER SEQUENCE tag) is taken as a binary request. Any other
			// first byte is treated as PEM text and unwrapped before parsing.
			if (request[0] != 0x30)
			{
				request = CheckedUnwrap(request);
			}

			DerDecoder.wwyqv(this, request);
		}

		#endregion

		private static byte[] CheckedUnwrap(byte[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				// Any byte of 127 or above rejects the input before the ASCII decode. The decode
				// therefore never has to substitute a character, and the marker checks below see
				// the real text.
				if (data[i] >= 127)
					throw new CryptographicException("Invalid certification request format.");
			}

			string s = EncodingTools.ASCII.GetString(data, 0, data.Length);
			// Trailing NUL padding and surrounding whitespace are stripped so that the EndsWith
			// check can match the end marker exactly.
			s = s.TrimEnd('\0').Trim();
			
			// Standard Verisign certrequest-to-web formatting.
			
			s = s.Replace("NEW CERTIFICATE REQUEST", "CERTIFICATE REQUEST");
			
			// Both header variants are normalised above, so only one begin and one end marker need
			// checking. Replace affects every occurrence, including the end marker.
			const string beginString = "-----BEGIN CERTIFICATE REQUEST-----";
			if (!s.StartsWith(beginString, StringComparison.Ordinal))
				throw new CryptographicException("Invalid certification request format.");
			
			const string endString = "-----END CERTIFICATE REQUEST-----";
			if (!s.EndsWith(endString, StringComparison.Ordinal))
				throw new CryptographicException("Invalid certification request format.");
			
			// This keeps only the text between the markers. The begin marker is 35 chars and the
			// end marker is 33, so a 100-char string yields Substring(35, 32). Line breaks left
			// inside are ignored by Convert.FromBase64String.
			s = s.Substring(beginString.Length, s.Length - beginString.Length - endString.Length);
			
			try
			{
				return System.Convert.FromBase64String(s);
			}
			catch (FormatException e)
			{
				// The FormatException is wrapped so that callers of the byte[] constructor only
				// ever see CryptographicException for bad content.
				throw new CryptographicException("Invalid Base-64 encoding of a certification request.", e);
			}
		}

		private void CheckSigned()
		{
			if (signature == null)
				throw new InvalidOperationException("The request has not been signed yet.");
		}

		#region Save

		/// <summary>
		/// Saves an encoded form of the certification request to a file specified by the
		/// <i>filePath</i> parameter.
		/// </summary>
		/// <param name="filePath">The full path specifying the destination file.</param>
		/// <exception cref="ArgumentNullException">A parameter is a null reference.</exception>
		/// <exception cref="InvalidOperationException">The request has not been signed yet.</exception>
		/// <exception cref="IOException"><para>This exception is thrown when:</para>
		/// <para>- The destination file cannot be created.</para>
		/// <para>- The file specified in <i>filePath</i> is read-only.</para>
		/// <para>- This file is locked or part of the destination path is invalid.</para>
		/// <para>- A general I/O error occurred (such as running out of disk space).</para>
		/// </exception>
		/// <exception cref="System.Security.SecurityException">
		///		<para>The caller does not have the required permission.</para></exception>
		/// <exception cref="DirectoryNotFoundException">
		///		<para>The specified file path is invalid.</para></exception>
		public void Save(string filePath)
		{
			if (filePath == null)
				throw new ArgumentNullException("filePath");

			// The signed check runs before crzdl.wflhr is called with the path, so an unsigned
			// request throws before the destination is opened.
			CheckSigned();

			Stream f = crzdl.wflhr(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
			try
			{
				Save(f);
			}
			finally
			{
				if (f != null)
					f.Dispose();
			}
		}

		/// <summary>
		/// Saves an encoded form of the certification request to the specified <b>System.IO.Stream</b>.
		/// </summary>
		/// <param name="stream">The <b>System.IO.Stream</b> to store the object to.</param>
		/// <exception cref="ArgumentNullException">A parameter is a null reference.</exception>
		/// <exception cref="InvalidOperationException">The request has not been signed yet.</exception>
		/// <exception cref="IOException">An I/O error occured.</exception>
		/// <exception cref="System.Security.SecurityException">
		///		<para>The caller does not have the required permission.</para></exception>
		public void Save(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Encode runs before the writer is created. An unsigned request or an encoding error
			// therefore throws before any marker line reaches the stream.
			byte[] encoded = this.Encode();

			StreamWriter w = new StreamWriter(new afvny(stream, true));
			try
			{
				w.WriteLine("-----BEGIN CERTIFICATE REQUEST-----");
				fanqg.dwedy(w, encoded);
				w.WriteLine("-----END CERTIFICATE REQUEST-----");
			}
			finally
			{
				if (w != null)
					w.Dispose();
			}
		}

		#endregion

		#region Validate

		/// <summary>
		/// Verifies the request's signature.
		/// </summary>
		/// <returns>This method returns <b>false</b> if the request's signature does not validate, otherwise it returns <b>true</b>.</returns>
		/// <exception cref="InvalidOperationException">The request has not been signed yet.</exception>
		public bool Validate()
		{
			return Validate(null);
		}

		/// <summary>
		/// Verifies the request's signature and optionally checks the subject against the specified subject name.
		/// </summary>
		/// <param name="subject">The subject distinguished name. If the subject does not match the request, the method
		/// returns <b>false</b>. Note that the comparison is done by a case-sensitive string comparison.</param>
		/// <returns>This method returns <b>false</b> if the request's signature does not validate or the specified
		/// subject does not match the subject name in the request, otherwise it returns <b>true</b>.</returns>
		/// <exception cref="InvalidOperationException">The request has not been signed yet.</exception>
		public bool Validate(DistinguishedName subject)
		{
			if (this.signature == null)
				throw new InvalidOperationException("The request has not been signed yet.");

			using (AsymmetricKeyAlgorithm algorithm = new AsymmetricKeyAlgorithm())
			{
				algorithm.ImportKey(this.certificationRequestInfo.PublicKeyInfo);

				// The signature is checked against the exact bytes that were signed or parsed, not
				// against a re-encoding of certificationRequestInfo. Any difference in re-encoding
				// would break verification.
				byte[] d = this.tbsRequestCache.gvcgy;
				SignatureParameters p = CreateSignatureParameters(algorithm.Algorithm);

				if (algorithm.VerifyMessage(d, this.signature.ssnwm, p) == false)
					return false;
			}


			// The subject is compared only after the signature passes, and only when one is given.
			// The comparison is an ordinal, case-sensitive match of the ToString forms.
			if (subject != null)
			{
				if (this.certificationRequestInfo.Subject.ToString() != subject.ToString())
					return false;
			}

			return true;
		}

		#endregion

		#region Sign

		/// <summary>
		/// Signs the request using the specified private key and algorithm.
		/// </summary>
		/// <param name="privateKey">The private key used to sign the certification request.</param>
		/// <param name="signatureHashAlgorithm">The hash algorithm to be used to
		/// create the signature. If the <i>signatureHashAlgorithm</i> is not supported
		/// or the signature hash algorithm cannot be determined from the
		/// contents of <i>privateKey</i>, then an exception is thrown.</param>
		/// <exception cref="ArgumentNullException">Parameter is a null reference.</exception>
		/// <exception cref="InvalidOperationException">The request has already been signed.</exception>
		/// <exception cref="CryptographicException"><b>Causes:</b>
		///		<para>- Invalid or unsupported encoding of the <i>privateKey</i>.</para>
		///		<para>- Unsupported public key type.</para>
		/// </exception>
		public void Sign(PrivateKeyInfo privateKey, SignatureHashAlgorithm signatureHashAlgorithm)
		{
			if (privateKey == null)
				throw new ArgumentNullException("privateKey");

			if (this.signature != null)
				throw new InvalidOperationException("The request has already been signed.");

			using (AsymmetricKeyAlgorithm algorithm = new AsymmetricKeyAlgorithm())
			{
				algorithm.ImportKey(privateKey);

				// digestAlgorithm must be set before Sign(algorithm) runs, because
				// CreateSignatureParameters reads it.
				this.digestAlgorithm = algorithm.cpnjs(signatureHashAlgorithm);

				Sign(algorithm);
			}
		}

		/// <summary>
		/// Signs the request using the specified private key and algorithm.
		/// </summary>
		/// <param name="algorithm">An <see cref="AsymmetricKeyAlgorithm"/> object containing the private key 
		/// to use for signing.</param>
		/// <param name="signatureHashAlgorithm">The hash algorithm to be used to
		/// create the signature. If the <i>signatureHashAlgorithm</i> is not supported
		/// or the signature hash algorithm cannot be determined from the
		/// key in <i>algorithm</i>, then an exception is thrown.</param>
		/// <exception cref="ArgumentNullException">Parameter is a null reference.</exception>
		/// <exception cref="InvalidOperationException">The request has already been signed.</exception>
		/// <exception cref="CryptographicException"><b>Causes:</b>
		///		<para>- Unsupported public key type.</para>
		/// </exception>
		public void Sign(AsymmetricKeyAlgorithm algorithm, SignatureHashAlgorithm signatureHashAlgorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");

			if (this.signature != null)
				throw new InvalidOperationException("The request has already been signed.");

			this.digestAlgorithm = algorithm.cpnjs(
				signatureHashAlgorithm);
			
			Sign(algorithm);
		}

		#region Sign classic

		/// <summary>
		/// Signs the request using the specified key and algorithm.
		/// </summary>
		/// <param name="algorithm">The .NET <see cref="System.Security.Cryptography.AsymmetricAlgorithm"/> object
		/// containing the private key to use for signing.</param>
		/// <param name="signatureHashAlgorithm">The hash algorithm to be used to create the signature.</param>
		/// <exception cref="ArgumentNullException">Parameter is a null reference.</exception>
		/// <exception cref="InvalidOperationException">The request has already been signed.</exception>
		public void Sign(AsymmetricAlgorithm algorithm, SignatureHashAlgorithm signatureHashAlgorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");

			if (this.signature != null)
				throw new InvalidOperationException("The request has already been signed.");

			// This wraps the .NET key so the same private Sign path is used for all three public
			// overloads.
			using (AsymmetricKeyAlgorithm algorithm2 = AsymmetricKeyAlgorithm.CreateFrom(algorithm, false))
			{
				this.digestAlgorithm = algorithm2.cpnjs(signatureHashAlgorithm);
				Sign(algorithm2);
			}
		}
		
		#endregion

		/// <summary>
		/// This builds the final to-be-signed encoding, signs it and stores both results. It is
		/// reached only while signature is null.
		/// </summary>
		private void Sign(AsymmetricKeyAlgorithm key)
		{
			int attributeCount = extensions.Count;

			// The PKCS #9 extension request attribute (1.2.840.113549.1.9.14) is added only when
			// extensions exist. With an empty collection the request carries no such attribute.
			if (attributeCount > 0)
			{
				byte[] data = DerEncoder.nhvob(extensions);
				CryptographicAttributeNode a = new CryptographicAttributeNode((ObjectIdentifier)"1.2.840.113549.1.9.14", new byte[][] { data });
				certificationRequestInfo.Attributes.Add(a);
			}

			extensions.dcxwi();
			certificationRequestInfo.Attributes.dcxwi();

			// To-Be-Signed request, need to cache this, because it cannot be reencoded differently (removing attributes etc.)

			byte[] toBeSigned = DerEncoder.nhvob(certificationRequestInfo);

			// These bytes become tbsRequestCache, which Validate verifies against and pujiw writes
			// out unchanged.
			this.tbsRequestCache = new vkcao(toBeSigned);

			SignatureParameters p = CreateSignatureParameters(key.Algorithm);
			byte[] signature = key.SignMessage(toBeSigned, p);

			// signature is assigned last. Its non-null value is what marks the request as signed
			// for CheckSigned, Validate and the Sign guards.
			this.signature = new Asn1BitString(signature, 0);
		}

		private SignatureParameters CreateSignatureParameters(AsymmetricKeyAlgorithmId key)
		{
			SignatureParameters p = new SignatureParameters();
			// Every key type gets the hash taken from digestAlgorithm. Only ECDSA also overrides
			// Format; other key types keep the default format.
			p.HashAlgorithm = this.digestAlgorithm.auppd(true);

			if (key == AsymmetricKeyAlgorithmId.ECDsa)
			{
				// ECDSA always needs PKCS signature format, otherwise it will fail
				p.Format = SignatureFormat.Pkcs;
			}

			return p;
		}
		#endregion

		#region DER encoding/decoding

		/// <summary>
		/// Returns a byte array containing the object in an encoded form, that can be embedded into an
		/// PKCS req structure.
		/// </summary>
		/// <returns>The encoded form of the object.</returns>
		/// <exception cref="InvalidOperationException">The request has not been signed yet.</exception>
		/// <exception cref="CryptographicException">An encoding error occured.</exception>
		public byte[] Encode()
		{
			// Encoding needs tbsRequestCache and signature, which exist only after Sign or after
			// parsing.
			CheckSigned();
			return DerEncoder.nhvob(this);
		}


		void dghzq.uwbbg(txldd tag, bool isCons, int contentLength)
		{
			DerDecoder.livxh(txldd.jjqjw, tag, isCons);
		}

		/// <summary>
		/// contentLength is used here as the child position: 0 is the request info, 1 the signature
		/// algorithm, 2 the signature. Any further child returns null.
		/// </summary>
		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			switch (contentLength)
			{
				case 0:
					this.tbsRequestCache = new vkcao();
					return this.tbsRequestCache;
				case 1:
					this.digestAlgorithm = new AlgorithmIdentifier();
					return this.digestAlgorithm;
				case 2:
					this.signature = new Asn1BitString();
					return this.signature;
			}
			return null;
		}

		void dghzq.jadec(byte[] content, int offset, int length)
		{
		}

		/// <summary>
		/// All three children must have been seen; a missing one throws. The request info is then
		/// parsed again from the cached bytes to fill subject, attributes and extensions.
		/// </summary>
		void dghzq.puphh()
		{
			if (this.tbsRequestCache == null)
				throw new CryptographicException("Certificate request info not found in certification request.");

			if (this.digestAlgorithm == null)
				throw new CryptographicException("Signature algorithm not found in certification request.");

			if (this.signature == null)
				throw new CryptographicException("Signature not found in certification request.");

			this.certificationRequestInfo = new CertificationRequestInfo();
			DerDecoder.wwyqv(this.certificationRequestInfo, this.tbsRequestCache.gvcgy);
			this.subject = this.certificationRequestInfo.Subject.nfjfg();

			#region CRI - Extensions

			// If several extension request attributes are present, each one with values replaces
			// the collection, so the last wins. Only the first value of each is read, and
			// attributes with no values are skipped.
			foreach (CryptographicAttributeNode node in this.certificationRequestInfo.Attributes)
			{
				if (node.Oid.Value != "1.2.840.113549.1.9.14")
					continue;

				if (node.Values.Count == 0)
					continue;

				byte[] extensions = node.Values[0];
				this.extensions = new CertificateExtensionCollection(extensions);
				this.extensions.dcxwi();
			}
			
			// extensions is never left null, even when the request carries no extension request
			// attribute.
			this.extensions = this.extensions ?? new CertificateExtensionCollection();

			#endregion
		}

		void dghzq.pujiw(DerEncoder con)
		{
			// Child order matches the positions read in imspx, so an encoded request parses back
			// the same way.
			con.jenbj(new dghzq[] { this.tbsRequestCache, this.digestAlgorithm, this.signature });
		}
		#endregion
	}
}
