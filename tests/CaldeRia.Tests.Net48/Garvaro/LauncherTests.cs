using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Garvaro
{
    public class LauncherTests
    {
        [Fact]
        public void Restart_AppliesPackageAndStartsApplicationAgain()
        {
            string dir = Path.Combine(Path.GetTempPath(), "launcher-" + Path.GetRandomFileName());
            string appDir = Path.Combine(dir, "app");
            Directory.CreateDirectory(appDir);
            string app = Path.Combine(appDir, "app.sh");
            string marker = Path.Combine(dir, "started.txt");
            File.WriteAllText(app, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x '" + app + "'").WaitForExit();
            string packageDir = Directory.CreateDirectory(Path.Combine(dir, "package")).FullName;
            File.WriteAllText(Path.Combine(packageDir, "version.txt"), "2");
            string package = Path.Combine(dir, "package.zip");
            ZipFile.CreateFromDirectory(packageDir, package);

            var running = Process.Start("sleep", "1");
            GARVARO.Launcher.Program.SetShutdownToken(new ShutdownToken());

            bool restarted = new ProcessRestarter(running.Id, app, package, null, false).Restart();

            Assert.True(restarted);
            Assert.True(running.HasExited);
            Assert.Equal("2", File.ReadAllText(Path.Combine(appDir, "version.txt")));
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.True(File.Exists(marker));
            Assert.True(GARVARO.Launcher.Program.GetShutdownToken().IsShuttingDown);
            Directory.Delete(dir, true);
        }
    }
}
