/*
 * Declares one call that writes a list of miners to a CSV file at the given path.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ScriptInterface
{
    public interface IExportProvider
    {
        void ExportMinersToCsv(List<IMinerBase> minerList, string path);
    }
}
