using CaldeRia.Components.AppContext;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

internal sealed class ReportExporter
{
    public ReportExporter()
    {
    }

    /// <summary>
    /// Builds one debug text from every API report command of the miner's engine, then writes it to
    /// a file and opens it.
    /// </summary>
    public async Task ExportAsync(MinerBase manualMiner)
    {
        List<string> reportCommandList = WindowContext.Instance.EngineManager.CreateEngineForApi(manualMiner.EngineType).GetApiReportCommandList();
        string message = "Reported API information" + RuntimeHelper.GetVersionString();
        foreach (string command in reportCommandList)
        {
            message += "\r\n\r\nCommand: " + command + ":\r\n\r\n";

            // Commands run one after another and each response is appended under its command
            // header, so output order follows the engine's command list.
            string id = await WindowContext.Instance.MinerServicesManager.ExecuteMethodInMinerService(manualMiner, i => i.ExecuteApiCommand(WindowContext.Instance.MinerServicesManager.SelectServiceForMiner(manualMiner), manualMiner.ID, manualMiner.Type, command, null));
            message += id;
        }

        if (manualMiner.Type == MinerType.Managed)
        {
            if (manualMiner.StatusUpdate != null)
            {
                message += "\r\n\r\nStatusUpdate:\r\n\r\n" + XmlHelper.SerializeToString(typeof(StatusUpdate), manualMiner.StatusUpdate);
            }
            message += "\r\n\r\nStatusUpdate:\r\n\r\n" + XmlHelper.SerializeToString(typeof(ManagedMiner), manualMiner);
        }

        // Only writing and opening the file are guarded; a failing API command ends the export
        // before any file is written.
        try
        {
            // Same fixed file name every time, so each export overwrites the previous one.
            string filePath = Path.Combine(WindowContext.Instance.DeviceManager.GetLocalDataPath(), "DebugMinerStatus.txt");
            File.WriteAllText(filePath, message);
            LaunchHelper.SafeStart(filePath, null);
        }
        catch (Exception ex)
        {
            GARVARO.Infrastructure.Logger.LogException(ex);
        }
    }
}
