using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;
using System;
using System.IO;
using System.Linq;

internal sealed class DataFolderCleaner
{

    public void ClearDataFolders()
    {
        var rootFolder = CoreContext.GetRootDataFolder();

        Logger.LogMessage("Deleting backup files from root folder " + rootFolder);

        var rootFolders = Directory.GetDirectories(rootFolder);

        // The query is lazy: Count() walks the folder tree once, and the foreach below walks it
        // again.
        var files = Directory.EnumerateFiles(rootFolder, "*.bak", SearchOption.AllDirectories)
        .Where(fn => fn.EndsWith(".esettings", StringComparison.OrdinalIgnoreCase)
            || fn.EndsWith(".user", StringComparison.OrdinalIgnoreCase)
            || fn.EndsWith(".setting", StringComparison.OrdinalIgnoreCase)
            || fn.EndsWith(".local", StringComparison.OrdinalIgnoreCase)
            || fn.Contains("HK"));

        // rootFolders was read before any deletion, so folders created after that point are left
        // alone.
        Logger.LogMessage("Found " + rootFolders.Length.ToString() + " folders and " + files.Count().ToString() + " files to delete ...");

        foreach (var file in files)
        {
            // A file that cannot be deleted is skipped and the loop continues with the next one;
            // no error is logged.
            try
            {
                Logger.LogMessage("Deleting old backup file " + file);
                File.Delete(file);
            }
            catch (Exception)
            {


            }

        }

        // Every top-level subfolder of the data folder is removed recursively, whatever it
        // contains.
        foreach (var dir in rootFolders)
        {
            try
            {
                Logger.LogMessage("Deleting old backup folder " + dir);
                Directory.Delete(dir, true);

            }
            catch (Exception)
            {


            }

        }
    }

}
