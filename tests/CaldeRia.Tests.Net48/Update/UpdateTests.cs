using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.SystemOverview;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Tests.Mining;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Update
{
    [Collection(WebStandInCollection.Name)]
    public class UpdateTests
    {
        private const string Release =
            "<ReleaseData><Version>{0}</Version><ReleaseDate>2026-12-01</ReleaseDate><Info>&lt;p&gt;Faster scans&lt;/p&gt;</Info><FileList>" +
            "<FileRelease><URL>https://www.vendor.example/download/other.zip</URL></FileRelease>" +
            "<FileRelease><URL>https://www.vendor.example/download/{1}</URL></FileRelease></FileList></ReleaseData>";

        private static readonly Type FormType = Type.GetType("System.Windows.Forms.Form, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");

        private static readonly Type ApplicationType = FormType.Assembly.GetType("System.Windows.Forms.Application");

        private static readonly FieldInfo ProgramVersion = typeof(AssemblyHelper).GetField("_version", BindingFlags.Static | BindingFlags.NonPublic);

        private readonly WebStandInServer server;

        public UpdateTests(WebStandInServer server)
        {
            this.server = server;
        }

        /// <summary> The path of https://host/path on the stand-in. </summary>
        private static string HostPath(string url) => new Uri(url).Host + new Uri(url).AbsolutePath;

        private void WithStart(Action<string, Components.AppContext> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData />");
            ObjectContainer.Reset();
            var loader = SoftwareModelLoader.Instance;
            string loaderPath = loader.ConfigPath;
            // The program's own version (the test runner has no entry assembly to give one).
            ProgramVersion.SetValue(null, new Version(1, 0, 0, 0));
            try
            {
                var context = Components.AppContext.Start(new Components.StorageManager(dir, dir));
                // The loader reads its definitions once per process; this start's folder stands in.
                typeof(SoftwareModelLoader).GetProperty("ConfigPath").SetValue(loader, dir);
                test(dir, context);
            }
            finally
            {
                ObjectContainer.Reset();
                ProgramVersion.SetValue(null, null);
                typeof(SoftwareModelLoader).GetProperty("ConfigPath").SetValue(loader, loaderPath);
                loader.Reload();
                Directory.Delete(dir, true);
                // No release or overview of these tests is left for the other starts of the collection.
                Directory.Delete(Path.Combine(this.server.Folder, "www.vendor.example"), true);
                File.Delete(Path.Combine(this.server.Folder, "api.vendor.example", "prod", "SystemOverview"));
            }
        }

        private static string NewerDefinition(int version)
        {
            var json = JObject.Parse(AssemblyHelper.LoadTextResource(typeof(EngineInfoManager), "software.json"));
            json["Version"] = version;
            json["RequiresVersion"] = "0.1";
            return json.ToString();
        }

        [Fact]
        public void StartInstallsTheNewerDefinitionsAndTheConfirmedReleaseHandsOffToTheLauncher()
        {
            WithStart((dir, context) =>
            {
                string setup = ProductHelper.GetTargetFileName();
                var updates = ObjectContainer.Get<IUpdateManager>();
                this.server.Serve(HostPath(updates.GetEffectiveDataUrl()), string.Format(Release, "99.1.0", setup));
                this.server.Serve("www.vendor.example/download/" + setup, "package of 99.1");
                this.server.Serve("api.vendor.example/prod/SystemOverview",
                    "{\"SoftwareDefinition\":{\"Public\":{\"Version\":7,\"RequiresVersion\":\"0.1\",\"Url\":\"https://www.vendor.example/software/7.json\"}}}");
                this.server.Serve("www.vendor.example/software/7.json", NewerDefinition(7));

                context.StartManagers();

                // The dialog the release check shows (no main window: it runs on the checking thread).
                object dialog = null;
                for (int i = 0; i < 200 && dialog == null; i++, Thread.Sleep(100))
                    dialog = ((IEnumerable)ApplicationType.GetProperty("OpenForms").GetValue(null)).Cast<object>().FirstOrDefault(f => f.GetType().Name == "ConfirmUpdateDialog");
                Assert.NotNull(dialog);
                string Text(string field)
                {
                    object control = dialog.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                    return (string)control.GetType().GetProperty("Text").GetValue(control);
                }
                Assert.EndsWith("while the newest version is 99.1.0.", Text("versionLabel"));
                Assert.StartsWith("Faster scans", Text("_txtInfo"));

                // The overview named definitions 7: they are loaded and kept where the loader reads them.
                for (int i = 0; i < 200 && SoftwareModelLoader.Instance.CurrentSoftwareVersion != 7; i++) Thread.Sleep(100);
                Assert.Equal(7, SoftwareModelLoader.Instance.CurrentSoftwareVersion);
                Assert.Contains("\"Version\": 7", File.ReadAllText(Path.Combine(dir, "software.json")));

                object button = dialog.GetType().GetField("downloadButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                FormType.GetMethod("Invoke", new[] { typeof(Delegate) }).Invoke(dialog, new object[] { (Action)(() => button.GetType().GetMethod("PerformClick").Invoke(button, null)) });

                for (int i = 0; i < 200 && !ObjectContainer.Get<IShutdownToken>().IsShuttingDown; i++) Thread.Sleep(100);
                Assert.True(ObjectContainer.Get<IShutdownToken>().IsShuttingDown);
                string package = Path.Combine(dir, setup);
                Assert.Equal("package of 99.1", File.ReadAllText(package));

                // The launcher got this process, the program and the package, as its Main reads them.
                string expected = Process.GetCurrentProcess().Id + "\0" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Environment.GetCommandLineArgs()[0])) +
                    "\0" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(package));
                string launcher = null;
                for (int i = 0; i < 50 && launcher == null; i++, Thread.Sleep(100))
                    launcher = Directory.GetDirectories("/proc").FirstOrDefault(p => ReadCommandLine(p).Contains(UpdateManager.LauncherFileName + "\0" + expected));
                Assert.NotNull(launcher);
                Process.GetProcessById(int.Parse(Path.GetFileName(launcher))).Kill();
            });
        }

        [Fact]
        public void TheUpdateDialogWithoutReleaseDataOpensAndItsConfirmDownloadsNothing()
        {
            Type type = typeof(Components.AppContext).Assembly.GetType("CaldeRia.GUI.Dialogs.ConfirmUpdateDialog");
            using (var dialog = (IDisposable)Activator.CreateInstance(type, BindingFlags.OptionalParamBinding | BindingFlags.Instance | BindingFlags.Public, null, new[] { Type.Missing }, null))
            {
                type.GetMethod("downloadButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                Assert.False((bool)type.GetMethod("GetDownloadSucceeded").Invoke(dialog, null));
            }
        }

        private static string ReadCommandLine(string procDir)
        {
            try
            {
                return File.ReadAllText(Path.Combine(procDir, "cmdline"));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        [Fact]
        public void NoReleaseFromAnOlderOrDamagedReleaseFileAndNoDefinitionsNeedingANewerProgram()
        {
            WithStart((dir, context) =>
            {
                var updates = ObjectContainer.Get<IUpdateManager>();
                string path = HostPath(updates.GetEffectiveDataUrl());
                this.server.Serve(path, string.Format(Release, "0.0.1", ProductHelper.GetTargetFileName()));
                Assert.False(updates.Check(out ReleaseData older));
                Assert.Equal("0.0.1", older.Version);

                this.server.Serve(path, "<ReleaseData><Version>99.1");
                int checks = 0;
                updates.CheckedRelease += (s, e) => checks++;
                updates.PossibleRun();
                Assert.Equal(1, checks);
                Assert.False(updates.HasRelease);

                // The development channel reads its own file, which is not there.
                PersistentConfig<ConfigData>.Data.MinerSettings.GlobalMinerSettings.UseDevelopmentVersion = true;
                this.server.Serve(path, string.Format(Release, "99.1.0", ProductHelper.GetTargetFileName()));
                Assert.False(updates.Check(out ReleaseData _));

                this.server.Serve("www.vendor.example/software/8.json", NewerDefinition(8).Replace("\"0.1\"", "\"999.0\""));
                var definitions = ObjectContainer.Get<ISoftwareDefinitionUpdate>();
                definitions.UpdateSoftware(new SoftwareDefinitionRelease { Version = 8, RequiresVersion = "0.1", Url = "https://www.vendor.example/software/8.json" }).Wait();
                Assert.Equal(1, SoftwareModelLoader.Instance.CurrentSoftwareVersion);
                Assert.False(File.Exists(Path.Combine(dir, "software.json")));
            });
        }
    }
}
