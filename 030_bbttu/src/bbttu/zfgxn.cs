/*
 * Method-only attribute carrying three boolean flags, all false by default.
 */
using System;

namespace bbttu
{
	[AttributeUsage(AttributeTargets.Method)]
	internal class zfgxn : Attribute
	{
		public zfgxn()
		{
		}

		public bool arxcz;

		public bool vbufh;

		public bool qstkn;
	}
}
