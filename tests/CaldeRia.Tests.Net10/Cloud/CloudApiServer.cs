using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    /// <summary>
    /// Runs stubs/CloudApi on a free port of 127.0.0.1 with two accounts; one for all tests of the
    /// collection.
    /// </summary>
    public sealed class CloudApiServer : IDisposable
    {
        public const string Email = "owner@example.org";
        public const string Password = "rigs-2-go";
        public const string OtherEmail = "other@example.org";

        private readonly Process process;

        public CloudApiServer()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "CaldeRia.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            string project = Path.Combine(root, "stubs", "CloudApi");
            string dll = Path.Combine(project, "bin", "Debug", "net10.0", "CloudApi.dll");
            if (!File.Exists(dll)) Process.Start(new ProcessStartInfo("dotnet", "build \"" + project + "\" -v q") { UseShellExecute = false }).WaitForExit();

            this.Port = FreePort();
            this.process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + this.Port + " " + Email + ":" + Password + " " + OtherEmail + ":" + Password) { UseShellExecute = false, RedirectStandardOutput = true });
            this.process.StandardOutput.ReadLine();
            this.BaseUrl = "http://127.0.0.1:" + this.Port;
        }

        public int Port { get; }

        /// <summary> The base URL the program is given; 006 appends /api. </summary>
        public string BaseUrl { get; }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!this.process.HasExited) this.process.Kill();
        }
    }

    [CollectionDefinition(Name)]
    public class CloudApiCollection : ICollectionFixture<CloudApiServer>
    {
        public const string Name = "CloudApi";
    }
}
