/*
 * Lets scripts write a list of miners to a new timestamped CSV file in a given folder, creating
 * the folder if needed and handing the work to ExportMinersCsv.
 */
using CaldeRia.App.Shared.Intelligence.Export;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Features
{
    public class ExportProvider : IExportProvider
    {
        public ExportProvider()
        {
        }

        public void ExportMinersToCsv(List<IMinerBase> minerList, string path)
        {
            IOHelper.SafeCreateDirIfNeeded(path);
            // The name has one-second resolution, so two exports to the same folder within one
            // second produce the same file name.
            var strPath = Path.Combine(path, "DashboardExportMiners_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".csv");
            var exporter = new ExportMinersCsv();
            // Cast throws when an item is not a MinerBase, and in that case no file is written.
            exporter.ExportToFile(strPath, minerList.Cast<MinerBase>().ToList());
        }
    }
}
