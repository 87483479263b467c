using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Localization;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.Predefined;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Branding;
using CaldeRia.Components;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Lang
{
    public class LanguageTests
    {
        /// <summary>
        /// Starts the desktop on a config of the given language holding two built-in rules that
        /// still notify with their English texts; gives the rules' messages after the start.
        /// </summary>
        private static string[] StartWithEnglishRules(string language)
        {
            string dir = Path.Combine(Path.GetTempPath(), "lang-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ObjectContainer.Reset();
            try
            {
                var config = new ConfigData { Language = language };
                UserRule offline = OfflineDetectionRule.CreateNew(), hot = DeviceTemperatureDetectionRule.CreateNew();
                ((NotificationAction)offline.ActionList[0]).Message = LStrings.RuleOfflineDetectionNotification;
                ((NotificationAction)hot.ActionList.First(a => a is NotificationAction)).Message = LStrings.RuleDeviceTemperatureNotification;
                config.PredefinedRuleList.Add(offline);
                config.PredefinedRuleList.Add(hot);
                XmlHelper.SerializeToFile(config, Path.Combine(dir, Constants.ConfigFilename));

                var context = Components.AppContext.Start(new StorageManager(dir, dir));
                string[] messages = new[] { typeof(OfflineDetectionRule), typeof(DeviceTemperatureDetectionRule) }
                    .Select(t => ((NotificationAction)PersistentConfig<ConfigData>.Data.PredefinedRuleList.First(r => r.GetType() == t).ActionList.First(a => a is NotificationAction)).Message)
                    .ToArray();
                context.Exit();
                return messages;
            }
            finally
            {
                ObjectContainer.Reset();
                LStrings.Culture = DisplayStrings.Culture = null;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheConfiguredLanguageSwitchesTheBuiltInRulesFromTheirEnglishNotifications()
        {
            // Not English: the rules notify with their own texts, read from the English
            // resources as no translation of them exists.
            Assert.Equal(new[] { LStrings.MinerIsOffline, LStrings.RuleDeviceTemperatureNotification }, StartWithEnglishRules("de"));
            Assert.Equal("Miner is offline", LStrings.MinerIsOffline);

            Assert.Equal(new[] { LStrings.RuleOfflineDetectionNotification, LStrings.RuleDeviceTemperatureNotification }, StartWithEnglishRules("en"));
        }

        [Fact]
        public void AnUnknownLanguageLeavesTheSystemsLanguage()
        {
            CultureInfo system = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                Assert.Equal(new[] { LStrings.RuleOfflineDetectionNotification, LStrings.RuleDeviceTemperatureNotification }, StartWithEnglishRules("xx-Nowhere"));

                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("fr-FR");
                Assert.Equal("fr-FR", new LocalizationManager().Initialize("xx-Nowhere"));
                Assert.False(Loc.IsEnglish);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = system;
                LStrings.Culture = DisplayStrings.Culture = null;
            }
        }

        [Fact]
        public void BrandingGivesItsHiddenNamesAsIdsAndDerivesTheServiceNamesFromACustomName()
        {
            string shortName = BrandingManager.ShortAppName;
            try
            {
                Assert.Equal("-518712124", shortName);
                Assert.False(BrandingManager.IsCustom);
                Assert.Equal("About " + BrandingManager.FullAppName, BrandingManager.Apply("About -518711818"));

                // An agent started with --instance runs under that name.
                BrandingManager.InitCustomName("Rig Farm");
                Assert.Equal("rig farm", BrandingManager.ReleaseFolder);
                Assert.Equal("Rig Farm-518711931", BrandingManager.ShortServiceName);
            }
            finally
            {
                BrandingManager.InitCustomName(shortName);
            }
        }
    }
}
