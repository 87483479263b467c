/*
 * Collection of alternative names. Decoding turns each child into a new empty AlternativeName,
 * three adders cover the three constructor forms, and three extractors return the entries of one
 * kind as strings, distinguished names or IP addresses. The extractors scan in collection order
 * and keep duplicates. They return an empty array when nothing matches.
 */
using System.Collections.Generic;
using System.Net;
using bbttu;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace bbttu
{
	internal class AlternativeNameCollection : CryptographicCollection<AlternativeName>, dghzq
	{
		internal AlternativeNameCollection() : base(txldd.jjqjw)
		{
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int tag)
		{
			AlternativeName item = new AlternativeName();
			this.oueph.Add(item);
			return item;
		}

		public void sqdhn(ObjectIdentifier type, dghzq value)
		{
			base.Add(new AlternativeName(type, value));
		}

		public void qcjct(string name, jkigh kind)
		{
			base.Add(new AlternativeName(name, kind));
		}

		public void ppsfk(IPAddress address)
		{
			base.Add(new AlternativeName(address));
		}

		/// <summary>
		/// Every matching entry must hold a CcpString. The decoder creates one for kinds frmks,
		/// izgnp and yuuoc, and the string constructor creates one for any kind. If a matching
		/// entry holds a different value type, the cast throws.
		/// </summary>
		public string[] dqtva(jkigh kind)
		{
			List<string> list = new List<string>();
			IEnumerator<AlternativeName> enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					AlternativeName current = enumerator.Current;
					if (current.saxhx == kind)
					{
						list.Add(((CcpString)current.zrurx).qdgzt);
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Collects oisil from each dtqkm value stored under kind ieeuo.
		/// </summary>
		public DistinguishedName[] owlrt()
		{
			List<DistinguishedName> list = new List<DistinguishedName>();
			IEnumerator<AlternativeName> enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					AlternativeName current = enumerator.Current;
					if (current.saxhx == jkigh.ieeuo)
					{
						list.Add(((dtqkm)current.zrurx).oisil);
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return list.ToArray();
		}

		public IPAddress[] frhuh()
		{
			List<IPAddress> list = new List<IPAddress>();
			IEnumerator<AlternativeName> enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					AlternativeName current = enumerator.Current;
					if (current.saxhx == jkigh.kzaeq)
					{
						byte[] addressBytes = ((CcpByteArray)current.zrurx).jzzcc;
						// Only 4-byte (IPv4) and 16-byte (IPv6) values become IPAddress objects.
						// Any other length is skipped without an error; for example, an 8-byte
						// value adds nothing.
						switch (addressBytes.Length)
						{
						case 4:
						case 16:
							list.Add(new IPAddress(addressBytes));
							break;
						}
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return list.ToArray();
		}
	}
}
