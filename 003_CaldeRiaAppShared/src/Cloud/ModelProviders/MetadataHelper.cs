using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Cloud.WebModels.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The display settings the web and cloud pages follow.
    /// </summary>
    public static class MetadataHelper
    {
        public static WebSettingsModel GetWebSettings(UserGroup userGroup)
        {
            var config = ObjectContainer.Get<ConfigData>();
            var settings = new WebSettingsModel();
            settings.UiSettings.CountDisabledMiners = config.DashboardSettings.CountDisabledMiners;
            settings.Tags = ObjectContainer.Get<ITagCM>().GetAll().Select(t => new MinerTagModel { ID = t.ID, Description = t.Description, Color = t.Color }).ToList();
            return settings;
        }
    }
}
