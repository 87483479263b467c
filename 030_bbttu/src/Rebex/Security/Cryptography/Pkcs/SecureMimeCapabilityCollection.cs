/*
 * Collection of S/MIME capabilities: the int indexer setter rejects null, the string indexer finds
 * an entry by dotted OID, and decoding appends a new empty capability for each child it is given.
 */
using bbttu;
using System;
using System.Collections.Generic;
namespace Rebex.Security.Cryptography.Pkcs
{
	public class SecureMimeCapabilityCollection : CryptographicCollection<SecureMimeCapability>, dghzq
	{
		public new SecureMimeCapability this[int index]
		{
			get
			{
				return base[index];
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				base[index] = value;
			}
		}
		/// <summary>
		/// Searches linearly with ordinal string equality and returns the first match, or null when
		/// nothing matches.
		/// </summary>
		public SecureMimeCapability this[string oid]
		{
			get
			{
				if (oid == null)
				{
					throw new ArgumentNullException("oid");
				}
				using (IEnumerator<SecureMimeCapability> enumerator = this.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						SecureMimeCapability current = enumerator.Current;
						if (current.Oid.Value == oid)
						{
							return current;
						}
					}
				}
				return null;
			}
		}
		internal SecureMimeCapabilityCollection() : base(txldd.jjqjw)
		{
		}
		/// <summary>
		/// Ignores type and tag, so every child becomes a capability. The capability is added to
		/// the list before the decoder fills it.
		/// </summary>
		dghzq dghzq.imspx(txldd type, bool constructed, int tag)
		{
			SecureMimeCapability secureMimeCapability = new SecureMimeCapability();
			this.oueph.Add(secureMimeCapability);
			return secureMimeCapability;
		}
	}
}
