using System;

namespace bbttu
{
	/// <summary>
	/// Product components, as flags (the licence checks compare them with a key's).
	/// </summary>
	[Flags]
	internal enum wtsdr
	{
		pumbk = 1 << 0,
		ppjrg = 1 << 1,
		mlwdz = 1 << 2,
		sxlnk = 1 << 3,
		epouz = 1 << 4,
		nxejj = 1 << 5,
		akhme = 1 << 6,
		qwnni = 1 << 7,
		hfcji = 1 << 8,
		xgtcr = 1 << 9,
		kwjoz = 1 << 10,
		jajed = 1 << 11,
		noafd = 1 << 12,
		agsca = 1 << 13,
		lxawn = 1 << 14,
		axfch = 1 << 15,
		pmiju = 1 << 16,
		hmauk = 1 << 17,
		zswzd = 1 << 18,
		qjxxn = 1 << 19,
		pabdi = 1 << 20,
		njnbp = 1 << 21,
		erkdy = 1 << 22,
	}

	/// <summary>
	/// Product suites, one bit each; a value with several bits is the sum of their suites.
	/// </summary>
	[Flags]
	internal enum gjsrm
	{
		yvjbn = 1 << 0,
		vqjlx = 1 << 1,
		tyzjt = 1 << 2,
		ogzof = 1 << 3,
		quqgm = 1 << 4,
		pwyoo = 1 << 5,
		kdwzk = 1 << 6,
		ctmmd = 1 << 7,
		hyyis = 1 << 8,
		uisdk = 1 << 9,
		oiuwk = 1 << 10,
		dfcoy = 1 << 11,
		zruwm = 1 << 12,
		pbzyr = 1 << 13,
		uumky = 1 << 14,
		svios = int.MaxValue, // every component
	}

	/// <summary>
	/// Product edition.
	/// </summary>
	internal enum jgiuu
	{
		xhkfm = 0,
	}
}
