using System;
using System.Diagnostics;
using System.IO;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Branding;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Application
{
    /// <summary>
    /// Reads the release data (ReleaseInfo.xml) at most once an hour, tells whether it names a newer program,
    /// downloads the release's setup file into the data folder and hands off to the launcher beside the program.
    /// </summary>
    public class UpdateManager : IUpdateManager
    {
        /// <summary> The upgrade launcher's file beside the program. </summary>
        public const string LauncherFileName = "GARVARO.Launcher.exe";

        private readonly TimedBlocker timedBlocker = new TimedBlocker(60);
        private ReleaseData release;

        public bool HasRelease { get; set; }

        public event EventHandler CheckedRelease;

        public bool Check(out ReleaseData releaseData)
        {
            var settings = ObjectContainer.Get<ConfigData>().MinerSettings.GlobalMinerSettings;
            string url = settings.UseDevelopmentVersion ? GetEffectiveDevDataUrl() : GetEffectiveDataUrl();
            releaseData = null;
            string xml = WebHelper.SafeDownloadString(url);
            try
            {
                releaseData = xml == null ? null : XmlHelper.DeserializeFromString<ReleaseData>(xml);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Release data " + url);
            }
            if (releaseData == null || !Version.TryParse(releaseData.Version, out Version version))
                return false;
            this.release = releaseData;
            return VersionHelper.CompareVersion(AssemblyHelper.GetVersion(), version) == VersionState.SecondIsNewer;
        }

        public void DownloadRelease(Action<bool> resultAction)
        {
            var file = this.release?.FileList.Find(f => f.URL.ToLower().Contains(ProductHelper.GetTargetFileName().ToLower()));
            if (file == null)
            {
                resultAction(false);
                return;
            }
            WebHelper.SafeDownloadFileAsync(file.URL, GetPackagePath(), resultAction, true);
        }

        public string FormatHtml(ReleaseData releaseData)
        {
            return "<p>" + VersionHelper.GetVersionDisplay(releaseData.Version) + " " + releaseData.ReleaseDate + "</p>" + releaseData.Info;
        }

        public string GetReleaseNotes()
        {
            return this.release == null ? string.Empty : FormatHtml(this.release);
        }

        public void PossibleRun()
        {
            if (this.timedBlocker.TryPass())
            {
                HasRelease = Check(out ReleaseData _);
                TriggerUpdate();
            }
        }

        /// <summary>
        /// Starts the launcher with the arguments its Main reads: this process's id, the program's path and the
        /// downloaded package's path, the two paths in Base64 of UTF-8; it waits for the program to end.
        /// </summary>
        public void PrepareRestart()
        {
            string program = Environment.GetCommandLineArgs()[0];
            string launcher = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LauncherFileName);
            string arguments = Process.GetCurrentProcess().Id + " " + EncodeBase64(program) + " " + EncodeBase64(GetPackagePath());
            Logger.LogMessage("Starting " + launcher + " " + arguments);
            Process.Start(new ProcessStartInfo(launcher, arguments) { UseShellExecute = false });
        }

        public void UpdateService()
        {
            PrepareRestart();
        }

        public void TriggerUpdate()
        {
            CheckedRelease?.Invoke(this, EventArgs.Empty);
        }

        public string GetEffectiveDataUrl()
        {
            return BrandingManager.IsCustom ? string.Format(CommonConstants.Web.BrandReleaseDataURL, BrandingManager.ReleaseFolder) : CommonConstants.Web.ReleaseDataURL;
        }

        public string GetEffectiveDevDataUrl()
        {
            return BrandingManager.IsCustom ? string.Format(CommonConstants.Web.BrandDevReleaseDataURL, BrandingManager.ReleaseFolder) : CommonConstants.Web.DevReleaseDataURL;
        }

        private static string GetPackagePath()
        {
            return Path.Combine(ObjectContainer.Get<IStorageManager>().GetLocalDataPath(), ProductHelper.GetTargetFileName());
        }

        private static string EncodeBase64(string text)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }
    }
}
