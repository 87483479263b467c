/*
 * Declares an internal marker attribute whose constructor takes a platform name but keeps no
 * state.
 */
namespace Rebex
{
	using System;

	internal class RequiresPlatformSpecificCodeAttribute : System.Attribute {

		public RequiresPlatformSpecificCodeAttribute(string platform)
		{
		}
	}

}
