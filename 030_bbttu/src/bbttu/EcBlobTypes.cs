namespace bbttu
{
	/// <summary>
	/// The magic numbers of CNG elliptic-curve key blobs, as the big-endian key buffer reads them
	/// ("ECS1" reads 0x45435331). The NIST types hold no size: the low byte carries the size marker
	/// jmwtb adds. The generic types ("ECDP", "ECDV", "ECKP", "ECKV") are size independent, and
	/// otjyl/lgfad stand for the generic signature and agreement families before the public or
	/// private type is chosen.
	/// </summary>
	internal enum pcwpp
	{
		cadsb = 0,
		fpplb = 0,
		sgwcn = 0x45435300,
		hqccf = 0x45434B00,
		otjyl = 0x45434400,
		jinsk = 0x45434450,
		wiiri = 0x45434456,
		lgfad = 0x45434B01,
		ijlib = 0x45434B50,
		aectu = 0x45434B56,
	}
}
