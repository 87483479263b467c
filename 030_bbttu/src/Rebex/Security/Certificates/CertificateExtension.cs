using System;
using System.Security.Cryptography;
using bbttu;
using Rebex.Security.Cryptography;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents a certificate extension: its object identifier, criticality and encoded value.
	/// </summary>
	public class CertificateExtension : dghzq
	{
		private Asn1ObjectIdentifier oid;
		private CcpBoolean critical;
		private CcpByteArray value;

		/// <summary>
		/// Leaves the extension empty; the decoder fills it.
		/// </summary>
		internal CertificateExtension()
		{
		}

		/// <summary>
		/// Creates an extension.
		/// </summary>
		public CertificateExtension(ObjectIdentifier oid, bool critical, byte[] value)
		{
			if (oid == null)
				throw new ArgumentNullException("oid");
			if (value == null)
				throw new ArgumentNullException("value");
			this.oid = new Asn1ObjectIdentifier(oid.Value);
			this.critical = critical ? new CcpBoolean(true) : null;
			this.value = new CcpByteArray(value);
		}

		/// <summary>
		/// Gets the extension's object identifier.
		/// </summary>
		public string Oid
		{
			get { return this.oid == null ? null : this.oid.Value; }
		}

		/// <summary>
		/// Gets a value indicating whether the extension is critical.
		/// </summary>
		public bool Critical
		{
			get { return this.critical != null && this.critical.ffbjz(); }
		}

		/// <summary>
		/// Gets the encoded value of the extension.
		/// </summary>
		public byte[] Value
		{
			get { return this.value == null ? null : this.value.jzzcc; }
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			if (index == 0)
			{
				this.oid = new Asn1ObjectIdentifier();
				return this.oid;
			}
			// critical is optional (DEFAULT FALSE), so the value is told apart by its type
			if (type == txldd.zmswd)
			{
				this.critical = new CcpBoolean();
				return this.critical;
			}
			if (type == txldd.xwouo)
			{
				this.value = new CcpByteArray();
				return this.value;
			}
			return null;
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.oid == null || this.value == null)
				throw new CryptographicException("Invalid certificate extension.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.oid, this.critical, this.value);
		}
	}
}
