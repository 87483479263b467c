using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// Remote commands and SSH through the miner command facade and the batch commands, the log, the
    /// user rules, and the global rule variables.
    /// </summary>
    public class SystemProvider : ISystemProvider
    {
        IMinerCmdFacade cmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(true, true, false, false, null);

        public void Reboot(IMinerBase miner)
        {
            cmdFacade.Reboot(cmdFacade.ByMiner((MinerBase)miner));
        }

        public void RemoteCommand(IMinerBase miner, string command, string args)
        {
            cmdFacade.RemoteCommand(cmdFacade.ByMiner((MinerBase)miner), command, args);
        }

        /// <summary> The commands run one after the other, as one batch SSH command. </summary>
        public void RunSsh(IMinerBase miner, string username, string password, string[] commands)
        {
            var command = new BatchSshCommand { Username = username, Password = password, Commands = string.Join("\n", commands) };
            ObjectContainer.Get<IBatchCS>().RunCommand(new List<MinerBase> { (MinerBase)miner }, command, ObjectContainer.Get<ISecurityManager>()?.AuditSystem);
        }

        public void LogMessage(string msg)
        {
            Logger.LogMessage(msg);
        }

        public void LogDetailed(string msg)
        {
            Logger.LogInfo2(msg);
        }

        public void RequestSshFile(List<IMinerBase> minerList, string filename, Action<Tuple<IMinerBase, string>> resultActionSuccess)
        {
            var miners = minerList.Cast<MinerBase>().ToList();
            ObjectContainer.Get<IBatchCS>().RunCommand(miners, new BatchSshRequestFile { Filename = filename }, ObjectContainer.Get<ISecurityManager>()?.AuditSystem, result =>
            {
                foreach (BatchMinerResult minerResult in result.ResultList.Where(r => r.ResultCode == ResultCode.Success))
                {
                    MinerBase miner = miners.Find(m => m.ID == minerResult.MinerId);
                    if (miner != null)
                    {
                        resultActionSuccess(Tuple.Create((IMinerBase)miner, minerResult.Data));
                    }
                }
            });
        }

        /// <summary> Runs the actions of the user rule of that name on the miner. </summary>
        public void ExecuteRule(string ruleName, IMinerBase miner)
        {
            UserRule rule = ObjectContainer.Get<IUserRuleCM>().GetAll().Find(r => r.Description == ruleName);
            if (rule == null)
            {
                Logger.LogWarning("Script: no rule named " + ruleName);
                return;
            }

            var list = new TriggeredMinerList();
            if (miner != null)
            {
                list.Add(new TriggeredMiner((MinerBase)miner));
            }

            ObjectContainer.Get<IRuleManager>().DoAction(rule, list);
        }

        public string GetGlobalVariable(string name)
        {
            return ObjectContainer.Get<ConfigData>().GlobalRuleData.GetValue(name);
        }

        public void SetGlobalVariable(string name, string value)
        {
            ObjectContainer.Get<ConfigData>().GlobalRuleData.SetValue(name, value);
        }

        /// <summary> Through the shared web helper, which keeps its own timeout; null when the download fails. </summary>
        public string WebDownloadString(string url, int timeoutMs)
        {
            return WebHelper.SafeDownloadString(url);
        }

        public void ThreadRequest(List<Action> actionList, int maxConcurrency)
        {
            Parallel.ForEach(actionList, new ParallelOptions { MaxDegreeOfParallelism = maxConcurrency }, action => action());
        }
    }
}
