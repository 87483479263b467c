using System;

namespace bbttu
{
	/// <summary>
	/// An entry of an <see cref="EntryCollection"/>, kept as its encoding.
	/// </summary>
	internal class dlgao : vkcao
	{
	}

	/// <summary>
	/// Revocation reasons a CRL covers (ReasonFlags bits, as <see cref="Asn1BitString.jmdqx"/> gives them).
	/// </summary>
	[Flags]
	internal enum hfhzh
	{
		/// <summary>All reasons: key compromise, CA compromise, affiliation changed, superseded, cessation of
		/// operation, certificate hold, privilege withdrawn and AA compromise.</summary>
		jghuf = 0x807F,
	}

	/// <summary>
	/// A BOOLEAN under an implicit context-specific tag.
	/// </summary>
	internal class oflnf : ImplicitlyTaggedElement
	{
		public oflnf(CcpBoolean inner, int tag)
			: base(inner, tag, txldd.zmswd)
		{
		}
	}
}
