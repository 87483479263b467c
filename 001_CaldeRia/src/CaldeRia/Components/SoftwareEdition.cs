/*
 * Serializable edition tiers in ascending order, Free 0 through Ultimate300 7.
 */
using System;
using CaldeRia.Entities;

namespace CaldeRia.Components
{
	[Serializable]
	public enum SoftwareEdition
	{
		Free = 0,
		Standard,
		Pro,
		Premium,
        Enterprise,
        Ultimate100,
        Ultimate200,
        Ultimate300,
        /// <summary>
        /// Alias with the same value as Ultimate200 (6); converting 6 to text may give either name.
        /// </summary>
        Ultimate = Ultimate200,

        /// <summary>
        /// Set explicitly to 10, so 8 and 9 belong to no member.
        /// </summary>
        UltimatePlus = 10,
	}
}
