// Stand-in for the maker's maintenance-service client: applies an upgrade package by extracting it over the application's folder in a process of its own.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace BriraRex.Maintenance.Client.Components
{
    public interface IMaintenanceService
    {
        int UpgradeApplication(string package, string folder, bool overwrite);
    }

    public class MaintenanceProvider : IMaintenanceService
    {
        public T UpgradeService<T>(Func<IMaintenanceService, T> call)
        {
            return call(this);
        }

        /// <summary> Starts the process that extracts the package (a zip archive) into folder; returns its id. </summary>
        public int UpgradeApplication(string package, string folder, bool overwrite)
        {
            string self = typeof(MaintenanceProvider).Assembly.Location;
            string arguments = Quote(package) + " " + Quote(folder) + " " + overwrite;
            var psi = Type.GetType("Mono.Runtime") != null
                ? new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, Quote(self) + " " + arguments)
                : new ProcessStartInfo(self, arguments);
            psi.UseShellExecute = false;
            using (var process = Process.Start(psi))
            {
                return process.Id;
            }
        }

        private static string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        /// <summary> The upgrade process: args are the package, the folder and whether to overwrite. </summary>
        public static int Main(string[] args)
        {
            bool overwrite = args.Length < 3 || bool.Parse(args[2]);
            using (ZipArchive archive = ZipFile.OpenRead(args[0]))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(args[1], entry.FullName));
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (overwrite || !File.Exists(target)) entry.ExtractToFile(target, overwrite);
                }
            }
            return 0;
        }
    }
}
