using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    /// <summary>
    /// Runs stubs/WebStandIn over a temporary folder and points the web helper's redirect at it;
    /// one for all tests of the collection, which run one at a time.
    /// </summary>
    public sealed class WebStandInServer : IDisposable
    {
        private readonly Process process;

        public WebStandInServer()
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "standin-" + Path.GetRandomFileName());
            Directory.CreateDirectory(this.Folder);
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "CaldeRia.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            string project = Path.Combine(root, "stubs", "WebStandIn");
            string dll = Path.Combine(project, "bin", "Debug", "net10.0", "WebStandIn.dll");
            if (!File.Exists(dll)) Process.Start(new ProcessStartInfo("dotnet", "build \"" + project + "\" -v q") { UseShellExecute = false }).WaitForExit();

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            this.process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" \"" + this.Folder + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            this.process.StandardOutput.ReadLine();
            WebHelper.RedirectBaseUrl = "http://127.0.0.1:" + port + "/";
        }

        public string Folder { get; }

        /// <summary> Serves text for https://host/path. </summary>
        public void Serve(string hostAndPath, string text)
        {
            string file = Path.Combine(this.Folder, hostAndPath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        public void Dispose()
        {
            WebHelper.RedirectBaseUrl = null;
            if (!this.process.HasExited) this.process.Kill();
            Directory.Delete(this.Folder, true);
        }
    }

    [CollectionDefinition(Name)]
    public class WebStandInCollection : ICollectionFixture<WebStandInServer>
    {
        public const string Name = "WebStandIn";
    }
}
