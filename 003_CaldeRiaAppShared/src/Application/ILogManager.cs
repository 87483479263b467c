/*
 * Declares log operations: selecting log files in Explorer, a PossibleRun hook, writing a
 * ServiceLog to a named file, and saving the server log asynchronously, each save returning a
 * string.
 */
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.System;

namespace CaldeRia.App.Shared.Application
{
    public interface ILogManager
    {
        void SelectLogInExplorer();

        void SelectLogRecentInExplorer();

        void PossibleRun();

        string SaveServiceLog(ServiceLog serviceLog, string fileName);

        Task<string> SaveServerLogAsync();
    }
}
