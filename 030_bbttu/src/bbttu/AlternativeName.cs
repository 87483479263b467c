/*
 * Represents one alternative name as a kind plus a value object whose type depends on the kind: a
 * zaguo pair, an ASCII CcpString, a dtqkm, raw bytes for IP addresses, or an opaque vkcao for any
 * other kind. During decoding, uwbbg chooses the value type from the tag, and every later callback
 * is forwarded to that value. Encoding passes the kind number and the value to writer.pqokk.
 */
using System.Net;
using bbttu;
using Rebex;

namespace bbttu
{
	internal class AlternativeName : dghzq
	{
		private jkigh kind;
		private dghzq value;
		internal dghzq zrurx
		{
			get
			{
				return this.value;
			}
		}
		public jkigh saxhx
		{
			get
			{
				return this.kind;
			}
		}
		public AlternativeName()
		{
		}
		public AlternativeName(Rebex.Security.Cryptography.ObjectIdentifier type, dghzq value)
		{
			this.kind = jkigh.irzue;
			this.value = new zaguo(type, value);
		}
		public AlternativeName(string name, jkigh kind)
		{
			this.kind = kind;
			// The name is stored as ASCII under string type fkdqe, whatever kind is given.
			this.value = new CcpString(txldd.fkdqe, EncodingTools.ASCII, name);
		}
		public AlternativeName(IPAddress address)
		{
			this.kind = jkigh.kzaeq;
			// GetAddressBytes returns 4 bytes for IPv4 and 16 bytes for IPv6.
			this.value = new CcpByteArray(address.GetAddressBytes());
		}
		public void uwbbg(txldd type, bool constructed, int tag)
		{
			DerDecoder.livxh((txldd)(-1), type, constructed);
			// The kind is the tag minus 65536; for example, tag 65538 gives kind 2.
			this.kind = (jkigh)(tag - 65536);
			switch (this.kind)
			{
			case jkigh.irzue:
				this.value = new zaguo();
				type = txldd.jjqjw;
				break;
			case jkigh.frmks:
			case jkigh.izgnp:
			case jkigh.yuuoc:
				this.value = new CcpString();
				type = txldd.fkdqe;
				break;
			case jkigh.ieeuo:
				this.value = new dtqkm();
				type = txldd.jjqjw;
				break;
			case jkigh.kzaeq:
				this.value = new CcpByteArray();
				type = txldd.xwouo;
				break;
			default:
				this.value = new vkcao();
				type = txldd.lgvxx;
				break;
			}
			// The default vkcao never receives this header. The other cases pass the type chosen
			// above, not the incoming one.
			if (type != txldd.lgvxx)
			{
				this.value.uwbbg(type, constructed, tag);
			}
		}
		public dghzq imspx(txldd type, bool constructed, int tag)
		{
			return this.value.imspx(type, constructed, tag);
		}
		public void jadec(byte[] buffer, int offset, int count)
		{
			this.value.jadec(buffer, offset, count);
		}
		public void puphh()
		{
			this.value.puphh();
		}
		void dghzq.pujiw(DerEncoder writer)
		{
			writer.pqokk((int)this.kind, this.value);
		}
	}
}
