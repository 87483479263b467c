/*
 * Declares system-level calls for scripts: rebooting a miner, running remote or SSH commands, and
 * logging. It also covers fetching a file over SSH from many miners with a callback for each
 * success, running a named rule, global variables, web downloads with a timeout, and running
 * actions under a concurrency cap.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ScriptInterface
{
    public interface ISystemProvider
    {
        void Reboot(IMinerBase miner);

        void RemoteCommand(IMinerBase miner, string command, string args);

        void RunSsh(IMinerBase miner, string username, string password, string[] commands);

        void LogMessage(string msg);

        void LogDetailed(string msg);

        void RequestSshFile(List<IMinerBase> minerList, string filename, Action<Tuple<IMinerBase, string>> resultActionSuccess);

        void ExecuteRule(string ruleName, IMinerBase miner);

        string GetGlobalVariable(string name);

        void SetGlobalVariable(string name, string value);

        string WebDownloadString(string url, int timeoutMs);

        void ThreadRequest(List<Action> actionList, int maxConcurrency);
    }
}
