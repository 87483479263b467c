/*
 * Holds a user's display preferences: theme, language, miner view, and the columns and dashboard
 * cards shown.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    [Serializable]
    public class UserSettingsModel
    {
        /// <summary>
        /// Theme starts as an empty string, while Lang, MinerView and both arrays start null.
        /// </summary>
        public string Theme { get; set; } = string.Empty;

        public UserSettingsModel()
        {
        }

        public string Lang { get; set; }
        public string MinerView { get; set; }

        [XmlArray]
        public string[] Columns { get; set; }

        [XmlArray]
        public string[] DashboardCards { get; set; }

        /// <summary>
        /// This makes an independent copy; strings can be shared because they are immutable.
        /// </summary>
        public UserSettingsModel Clone()
        {
            UserSettingsModel model = new UserSettingsModel()
            {
                Theme = Theme,
                Lang = Lang,
                MinerView = MinerView,
            };

            // It copies each array into a new one, so editing the clone's columns leaves the
            // original alone, and a null array stays null.
            if(Columns != null)
            {
                model.Columns = new string[Columns.Length];
                Columns.CopyTo(model.Columns, 0);
            }

            if(DashboardCards != null)
            {
                model.DashboardCards = new string[DashboardCards.Length];
                DashboardCards.CopyTo(model.DashboardCards, 0);
            }

            return model;
        }
    }
}
