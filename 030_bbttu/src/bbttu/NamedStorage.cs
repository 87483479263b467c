using System.IO;

namespace bbttu
{
	/// <summary>
	/// Storage that content is saved to and loaded from under a name (ukwng.abgnb and ukwng.kezlw).
	/// No caller shows what backs it or creates one, so it has only what those two need: a stream
	/// to write the item of a name and one to read it back.
	/// </summary>
	internal abstract class bapsf
	{
		/// <summary>
		/// Opens the item of the name for writing, replacing what it held.
		/// </summary>
		public abstract Stream OpenWrite(string name);

		/// <summary>
		/// Opens the item of the name for reading.
		/// </summary>
		public abstract Stream OpenRead(string name);
	}
}
