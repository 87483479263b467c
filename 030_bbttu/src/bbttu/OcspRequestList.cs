
/*
 * Holds OcspSingleRequest items; imspx ignores its arguments and appends a new empty request on
 * each call, then returns it.
 */
namespace bbttu
{
	internal class OcspRequestList : Rebex.Security.Cryptography.CryptographicCollection<OcspSingleRequest>, dghzq
	{
		public OcspRequestList() :
			base(txldd.jjqjw)
		{
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			OcspSingleRequest  request = new OcspSingleRequest();
			this.oueph.Add(request);
			return request;
		}
	}
}
