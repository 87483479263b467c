using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Intelligence.Export
{
    /// <summary>
    /// Writes miners as CSV, one line each: description, hostname, algorithm, state and the figures of
    /// their last status.
    /// </summary>
    public class ExportMinersCsv
    {
        public void ExportToFile(string path, List<MinerBase> minerList)
        {
            var builder = new StringBuilder();
            builder.AppendLine("ID,Description,Hostname,Algorithm,Enabled,KHash5s,KHashAvg,Accepted,Rejected,HwErrors");
            foreach (MinerBase miner in minerList)
            {
                var status = miner.StatusUpdate?.MinerStatus;
                builder.AppendLine(string.Join(",", new object[]
                {
                    miner.ID, Quote(miner.GetDescription()), Quote(miner.GetHostname()), Quote(miner.GetCurrentAlgorithm()), miner.Enabled,
                    status?.KHash5s ?? 0, status?.KHashAvg ?? 0, status?.Accepted ?? 0, status?.Rejected ?? 0, status?.HwErrors ?? 0
                }.Select(v => System.Convert.ToString(v, CultureInfo.InvariantCulture))));
            }

            File.WriteAllText(path, builder.ToString());
        }

        private static string Quote(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
