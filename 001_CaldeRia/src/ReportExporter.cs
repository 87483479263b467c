/*
 * Builds a plain-text debug report for one miner and either returns it or saves it to a file and
 * opens it. The report sends each API report command of the miner's engine to the miner's service
 * in list order, waiting for each reply before sending the next. Replies are matched by miner ID
 * and type from the service events. The factory makes one exporter per audit user, and that user
 * is handed to the command facade for every command. GetReportBlocked waits on the caller's
 * thread, while GenerateAndOpen starts the export without waiting.
 */
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Messages;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using BriraRex.IntelliCom.Channel;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

internal sealed class ReportExporterFactory : IApiReportFactory
{
    /// <summary>
    /// Each call returns a new exporter bound to the given user.
    /// </summary>
    public IApiReport Create(AuditUser user)
    {
        return new ReportExporter(user);
    }
}

internal sealed class ReportExporter : IApiReport
{
    /// <summary>
    /// Passed to the command facade factory, so every API command is issued under this user.
    /// </summary>
    private readonly AuditUser user;

    public ReportExporter(AuditUser user)
    {
        this.user = user;
    }

    public void GenerateAndOpen(MinerBase miner)
    {
        // The export is not awaited, so this returns before the file is written.
        ExportAsync(miner).FireAndForget(nameof(ReportExporter));
    }

    public string GetReportBlocked(MinerBase miner)
    {
        // Blocks until every command has answered or one has timed out; a failure surfaces through
        // Result wrapped in an AggregateException.
        return GenerateAsync(miner).Result;
    }

    /// <summary>
    /// Builds one debug text from every API report command of the miner's engine.
    /// </summary>
    private async Task<string> GenerateAsync(MinerBase manualMiner)
    {
        // When the factory returns null for the engine type, a DefinedEngine supplies the command
        // list.
        List<string> reportCommandList = (EngineFactory.Create(manualMiner.EngineType) ?? new DefinedEngine()).GetApiReportCommandList();
        string message = "Reported API information" + RuntimeHelper.GetVersionString();
        foreach (string command in reportCommandList)
        {
            // Each reply follows a header naming its command, separated by blank CRLF lines.
            message += "\r\n\r\nCommand: " + command + ":\r\n\r\n";

            // Awaited one command at a time, so a single timeout aborts the whole report.
            string id = await ExecuteApiCommandAsync(manualMiner, command);
            message += id;
        }

        // Only managed miners get XML appended: the status update when one is set, then the miner
        // itself.
        if (manualMiner.Type == MinerType.Managed)
        {
            if (manualMiner.StatusUpdate != null)
            {
                message += "\r\n\r\nStatusUpdate:\r\n\r\n" + XmlHelper.SerializeToString(typeof(StatusUpdate), manualMiner.StatusUpdate);
            }
            message += "\r\n\r\nManagedMiner:\r\n\r\n" + XmlHelper.SerializeToString(typeof(ManagedMiner), manualMiner);
        }
        return message;
    }

    /// <summary>
    /// The command goes to the miner's service as an API command; its answer comes back as the
    /// service events' API response for the miner. No answer within the service's command time
    /// fails the command.
    /// </summary>
    private async Task<string> ExecuteApiCommandAsync(MinerBase miner, string command)
    {
        var answer = new TaskCompletionSource<string>();
        // Replies for other miners are ignored, and TrySetResult makes any later matching reply a
        // no-op.
        EventHandler<ExecuteApiResponseMessage> received = (s, e) =>
        {
            if (e.MinerId == miner.ID && e.MinerType == miner.Type)
            {
                answer.TrySetResult(e.Response);
            }
        };
        var events = ObjectContainer.Get<IServiceAdapterEvents>();
        // Subscribed before the command is sent, so a quick reply is not missed.
        events.ExecuteApiResponseEvent += received;
        try
        {
            var facade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, user);
            facade.ApiCommand(facade.ByMiner(miner), command, null);
            if (await Task.WhenAny(answer.Task, Task.Delay(ChannelTimeouts.DefaultCommandTimeout)) != answer.Task)
            {
                throw new TimeoutException("No answer to API command " + command + " of " + miner);
            }
            // The task has already completed here, so Result does not block.
            return answer.Task.Result;
        }
        finally
        {
            // Unsubscribing in finally removes the handler even after a timeout or a thrown error.
            events.ExecuteApiResponseEvent -= received;
        }
    }

    /// <summary>
    /// Writes the report to a file and opens it.
    /// </summary>
    public async Task ExportAsync(MinerBase manualMiner)
    {
        // This is outside the try, so command timeouts propagate out of ExportAsync instead of
        // being logged.
        string message = await GenerateAsync(manualMiner);

        try
        {
            // The file name is fixed, so each export overwrites the previous one.
            string filePath = Path.Combine(ObjectContainer.Get<IStorageManager>().GetLocalDataPath(), "DebugMinerStatus.txt");
            File.WriteAllText(filePath, message);
            LaunchHelper.SafeStart(filePath, null);
        }
        catch (Exception ex)
        {
            GARVARO.Infrastructure.Logger.LogException(ex);
        }
    }
}
