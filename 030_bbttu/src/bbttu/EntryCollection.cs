/*
 * Collection of dlgao items whose dghzq.imspx appends a new dlgao to oueph and returns it,
 * ignoring every argument.
 */
using Rebex.Security.Cryptography;
namespace bbttu
{
	internal class EntryCollection : CryptographicCollection<dlgao>, dghzq
	{
		public EntryCollection() : base(txldd.jjqjw)
		{
		}
		dghzq dghzq.imspx(txldd type, bool flag, int value)
		{
			dlgao item = new dlgao();
			oueph.Add(item);
			return item;
		}
		void dghzq.puphh()
		{
		}
	}
}
