/*
 * Stores partner data and the UTC time it was last updated, and reports whether the banner part or
 * the menu part of that data is complete.
 */
using CaldeRia.Components.Partner;
using System;

namespace CaldeRia.Entities.Settings
{
    [Serializable]
    public class PartnerSettings
    {
        public PartnerData PartnerData;
        public DateTime LastUpdateUtc;

        /// <summary>
        /// True only when PartnerData is set and both banner strings are neither null nor empty.
        /// </summary>
        public bool HasValidBannerData()
        {
            return PartnerData != null && !string.IsNullOrEmpty(this.PartnerData.BannerImage) && !string.IsNullOrEmpty(this.PartnerData.BannerLink);
        }

        public bool HasValidMenuData()
        {
            // All four menu strings must be non-empty; a single null or empty one gives false.
            return PartnerData != null && !string.IsNullOrEmpty(this.PartnerData.MenuImage) && !string.IsNullOrEmpty(this.PartnerData.MenuTitle) && !string.IsNullOrEmpty(this.PartnerData.MenuText) && !string.IsNullOrEmpty(this.PartnerData.MenuLink);
        }
    }
}
