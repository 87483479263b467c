/*
 * Represents a null element of type ptcpf that starts with empty content; decoding first checks
 * the incoming type against ptcpf.
 */
namespace bbttu
{
	/// <summary>
	/// CCP Null element.
	/// </summary>
	internal class CcpNull : CcpElement
	{
		public CcpNull()
			: base(txldd.ptcpf, new byte[0])
		{
		}

		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			DerDecoder.livxh(txldd.ptcpf, type, hasPadding);

			base.uwbbg(type, hasPadding, length);
		}

		public override string ToString()
		{
			return "NULL";
		}
	}
}
