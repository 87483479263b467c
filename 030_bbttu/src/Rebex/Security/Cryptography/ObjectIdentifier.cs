using System;

namespace Rebex.Security.Cryptography {
    /// <summary>
    /// Represents an object identifier.
    /// </summary>
    /// <remarks> 
    /// <see cref="Rebex.Security.Cryptography.ObjectIdentifier" /> object identifier is globally unique value used to identify an encryption algorithm, encoding scheme, or other object.
    /// </remarks>
    public sealed class ObjectIdentifier
	{

		/// <summary>
		///	Represents string value of the current object identifier.
		/// </summary>
		private string oidValue;

		/// <summary>
		///	Represents friendly name of the current object identifier.
		/// </summary>
		private string friendlyName;

		/// <summary>
		/// Leaves both fields null, so Value and ToString return null until SetValue is called.
		/// </summary>
		internal ObjectIdentifier()
		{
		}

		/// <summary> 
		///	Creates a copy of the <see cref="ObjectIdentifier"/> object.
		/// </summary>
		/// <param name="oid">Object identifier to be copied.</param>
		public ObjectIdentifier(ObjectIdentifier oid)
		{
			if (oid == null)
			{
				throw new ArgumentNullException("oid");
			}

			// Fields are copied as they are, without validation, so a source built by the
			// parameterless constructor yields a copy whose fields are null too.
			this.oidValue = oid.oidValue;
			this.friendlyName = oid.friendlyName;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Rebex.Security.Cryptography.ObjectIdentifier" /> class using the specified OID value.
		/// </summary>
		/// <param name="oid">The OID value.</param>
		public ObjectIdentifier(string oid)
			: this(oid, null)
		{
		}

		/// <summary>
		/// Returns <see cref="ObjectIdentifier"/> with the specified OID value.
		/// <param name="oid">The OID value.</param>
		/// </summary>
		public static implicit operator ObjectIdentifier(string oid)
		{
			// Only null is rejected here; an empty string passes through and yields an instance
			// whose value and friendly name are both empty.
			if (oid == null)
			{
				throw new ArgumentNullException("oid");
			}

			return new ObjectIdentifier(oid);
		}

		/// <summary>
		/// Parses OID value from byte array with DER encoded OID value.
		/// </summary>
		/// <param name="buffer">A byte array</param>
		/// <returns>OID value represented as <see cref="Rebex.Security.Cryptography.ObjectIdentifier" />.</returns>
		public static ObjectIdentifier Parse(byte[] buffer)
		{
			return bbttu.Asn1ObjectIdentifier.pkcww(buffer).xegrf;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="ObjectIdentifier"/>.
		/// </summary>
		/// <param name="oid">Object identifier value.</param>
		/// <param name="friendlyName">Friendly name for object identifier.</param>
		internal ObjectIdentifier(string oid, string friendlyName)
		{
			// Null or empty input skips validation and gives an empty value and friendly name, so
			// the public string constructor does not throw for null.
			if (oid == null || oid.Length == 0)
			{
				this.oidValue = "";
				this.friendlyName = "";
				return;
			}

			// check
			ValidateOid(oid);

			// set
			SetValue(oid, friendlyName);
		}

		/// <summary>
		/// Sets the OID value and its friendly name.
		/// </summary>
		/// <param name="oid">Object identifier value.</param>
		/// <param name="friendlyName">Friendly name for object identifier.</param>
		internal void SetValue(string oid, string friendlyName)
		{
			// This method does not validate; the constructor calls ValidateOid before reaching it.
			string value = oid;
			this.oidValue = value;

			// Without a friendly name the OID string itself is used, since GetFriendlyName returns
			// its input unchanged.
			if (friendlyName == null || friendlyName.Length == 0)
			{
				string knownName = GetFriendlyName(oid);
				this.friendlyName = (knownName != null) ? knownName : oid;
				return;
			}
			this.friendlyName = friendlyName;
		}

		/// <summary>
		///	Gets the object identifier value represented as a string.
		/// </summary>
		public string Value
		{
			get
			{
				return this.oidValue;
			}
		}

		/// <summary>
		/// Returns an array of bytes that contain a DER encoded version of the object identifier value.
		/// </summary>
		/// <returns>An array of bytes that represent the Distinguished Encoding Rules (DER) encoded object identifier.</returns>
		public byte[] ToArray()
		{
			// The parameterless overload always takes the useDer = false branch.
			return ToArray(false);
		}

		/// <summary>
		/// Returns an array of bytes that contain a DER encoded version of the object identifier value.
		/// </summary>
		/// <param name="useDer">Set to <c>true</c> to use DER encoding when encoding the value. DER encoding guarantee that encoded value 
		/// will be correctly parsed by all conformant ASN.1 decoders.</param>
		/// <returns>An array of bytes that represent the object identifier.</returns>
		public byte[] ToArray(bool useDer)
		{
			if (!useDer)
			{
				return bbttu.Asn1ObjectIdentifier.wcdbv(oidValue);
			}
			return bbttu.DerEncoder.nhvob(new bbttu.Asn1ObjectIdentifier(oidValue));
		}

		/// <summary>
		/// Checks that the OID value can be encoded.
		/// </summary>
		/// <param name="oid">The OID value.</param>
		private static void ValidateOid(string oid)
		{
			// The encoded bytes are discarded; only whether encoding completes matters here.
			bbttu.Asn1ObjectIdentifier.wcdbv(oid);
		}

		/// <summary>
		///	Returns <see cref="Rebex.Security.Cryptography.ObjectIdentifier.Value" />.
		/// </summary>
		public override string ToString()
		{
			return this.oidValue;
		}

		/// <summary>
		/// Gets the friendly name for the specified OID value.
		/// </summary>
		/// <param name="oid">The OID value.</param>
		/// <returns>The friendly name.</returns>
		private static string GetFriendlyName(string oid)
		{
			return oid;
		}
	}
}
