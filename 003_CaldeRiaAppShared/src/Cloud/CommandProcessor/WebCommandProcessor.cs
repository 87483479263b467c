/*
 * Turns a web or mobile WebCommand into actions on miners, pools, notifications, templates, rules
 * and custom triggers. Execute logs the command, asks it for its classification and passes the
 * parameters object to one handler for that category, casting it to the parameter type that
 * handler expects. The Miners, Templates, Rules, Notifications and Other handlers take the whole
 * command and can return the id of a created item. Miner and pool actions go through a command
 * facade or a batch command that carries AuditUser, so each change is audited for that user. After
 * those actions, the handler can pause so the UI can catch up.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Templates;
using CaldeRia.App.Shared.WebModels;
using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Cloud.CommandModels;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Cloud.WebModels.Pools;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CaldeRia.App.Shared.Cloud.CommandProcessor
{
    public partial class WebCommandProcessor
    {
        private AuditUser _auditUser;
        /// <summary>
        /// Set by the constructor; when true, WaitForUI blocks for 500 ms after each miner or pool
        /// command.
        /// </summary>
        private bool _needWait;

        /// <summary>
        /// waitAfterCommand decides whether ToMinerCommand and PoolsCommands pause when they
        /// finish. auditUser is passed to every facade, batch command and template manager created
        /// here.
        /// </summary>
        public WebCommandProcessor(bool waitAfterCommand, AuditUser auditUser)
        {
            this._needWait = waitAfterCommand;
            this.AuditUser = auditUser;
        }

        /// <summary>
        /// User that changes done via web are audited for.
        /// </summary>
        public AuditUser AuditUser { get => _auditUser; set => _auditUser = value; }

        /// <summary>
        /// Each manager is resolved from ObjectContainer once, when the class is first used, and
        /// all instances share it. The container must already hold these registrations at that
        /// point, or the type initializer fails.
        /// </summary>
        private static IBatchCS _batchManager = ObjectContainer.Get<IBatchCS>();
        private static ISecurityManager _securityManager = ObjectContainer.Get<ISecurityManager>();
        private static IHostCM _hostManager = ObjectContainer.Get<IHostCM>();
        private static ISinglePoolCM _singlePoolManager = ObjectContainer.Get<ISinglePoolCM>();
        private static IGroupPoolCM _groupPoolManager = ObjectContainer.Get<IGroupPoolCM>();
        private static ITagCM _tagManager = ObjectContainer.Get<ITagCM>();
        private static IMinerGroupCM _minerGroupManager = ObjectContainer.Get<IMinerGroupCM>();
        private static IExternalMinerCM _externalMinerManager = ObjectContainer.Get<IExternalMinerCM>();
        private static IManagedMinerCM _managedMinerManager = ObjectContainer.Get<IManagedMinerCM>();

        /// <summary>
        /// Performs web or mobile command
        /// </summary>
        /// <param name="command">Web or mobile command</param>
        /// <param name="clientIp">client address, logged with the command</param>
        /// <param name="userGroup">user group the command is performed for</param>
        /// <returns>status</returns>
        public bool Execute(WebCommand command, string clientIp, UserGroup userGroup = null)
        {
            int newId;
            // Same as the overload below, but the created-item id is thrown away.
            return Execute(command, clientIp, out newId, userGroup);
        }

        /// <summary>
        /// Performs web or mobile command
        /// </summary>
        /// <param name="command">Web or mobile command</param>
        /// <param name="clientIp">client address, logged with the command</param>
        /// <param name="newId">id of a created item, if any</param>
        /// <param name="userGroup">user group the command is performed for</param>
        /// <returns>status</returns>
        public bool Execute(WebCommand command, string clientIp, out int newId, UserGroup userGroup = null)
        {
            // newId stays 0 unless a Miners, Templates, Rules, Notifications or Other handler
            // returns an id. It is also 0 when a handler throws.
            newId = 0;
            bool successfull = false;
            try
            {
                // The Source line is added only when a client address was given, so the log can be
                // a single line.
                string otherInfo = string.IsNullOrEmpty(clientIp) ? string.Empty : Environment.NewLine + @"Source=" + clientIp;
                Logger.LogMessage(@"Processing web command: " + command.CommandType.ToString() + otherInfo);
                // Command type 0 does nothing but still reports success.
                if (command.CommandType == 0)
                {
                    // leave empty, no-op
                }
                else
                {
                    // The classification picks exactly one branch. A classification that matches
                    // none of them, and is not a DefaultPoolSave command, does nothing and still
                    // returns true.
                    var commandType = command.GetClassification();

                    if (commandType == WebCommandTypeClassification.ToMiner)
                    {
                        // The `as` casts give null when the parameters object is of another type.
                        // A handler that then reads the parameter throws, and the catch below
                        // turns that into a false result.
                        ToMinerCommand(command.CommandType, command.ParametersObject as WebMinerParam);
                    }
                    else if (commandType == WebCommandTypeClassification.Pools)
                    {
                        PoolsCommands(command.CommandType, command.ParametersObject as WebPoolParam);
                    }
                    else if (commandType == WebCommandTypeClassification.Custom)
                    {
                        // The Custom classification is sent to the notification overload that
                        // takes a typed parameter, together with the user group, so
                        // acknowledgements and clears apply only within that group.
                        NotificationsCommands(command.CommandType, command.ParametersObject as WebNotificationParam, userGroup);
                    }
                    else if (commandType == WebCommandTypeClassification.Miners)
                    {
                        newId = MinersCommands(command, userGroup);
                    }
                    else if (commandType == WebCommandTypeClassification.Templates)
                    {
                        newId = TemplatesCommands(command, userGroup);
                    }
                    else if (commandType == WebCommandTypeClassification.Rules)
                    {
                        newId = RulesCommands(command, userGroup);
                    }
                    else if (commandType == WebCommandTypeClassification.Notifications)
                    {
                        newId = NotificationsCommands(command, userGroup);
                    }
                    else if (commandType == WebCommandTypeClassification.Other)
                    {
                        newId = OtherCommands(command, userGroup);
                    }
                    else if (commandType == WebCommandTypeClassification.CustomTrigger)
                    {
                        CustomTriggersCommands(command.CommandType, command.ParametersObject as IdIntNameModel, userGroup);
                    }
                    else if (command.CommandType == WebCommandType.DefaultPoolSave)
                    {
                        DefaultPoolSaveCommands(command.CommandType, command.ParametersObject as WebDefaultPoolsParam);
                    }
                }
                // True means no exception was thrown, not that any action was carried out.
                successfull = true;
            }
            catch (ApiException)
            {
                // ApiException is rethrown so the caller can report it. Every other exception is
                // logged with details and reported only as a false return value.
                throw;
            }
            catch (Exception e)
            {
                Logger.LogException(e, detailed: true, methodName: @"Execute");
            }

            return successfull;
        }

        /// <summary>
        /// Maps four notification command types to INotificationManager calls scoped to ug. Only
        /// Ack and Clear read NotificationId, so the all-items variants work even with a null
        /// parameter. Any other type does nothing.
        /// </summary>
        private void NotificationsCommands(WebCommandType commandType, WebNotificationParam miner, UserGroup ug)
        {
            if (commandType == WebCommandType.NotificationAck)
                ObjectContainer.Get<INotificationManager>().Acknowledge(miner.NotificationId, ug);
            else if (commandType == WebCommandType.NotificationClear)
                ObjectContainer.Get<INotificationManager>().Clear(miner.NotificationId, ug);
            else if (commandType == WebCommandType.NotificationAckAll)
                ObjectContainer.Get<INotificationManager>().AcknowledgeAll(ug);
            else if (commandType == WebCommandType.NotificationClearAll)
                ObjectContainer.Get<INotificationManager>().ClearAll(ug);
        }

        private void ToMinerCommand(WebCommandType commandType, WebMinerParam miner)
        {
            IMinerCmdFacade minerCmdFacade;

            // A bulk request acts on BulkMinerIds. Otherwise a one-element array is built from
            // MinerId, so every branch below can treat the ids as a list.
            var minerIds = miner.IsBulkOperation() ? miner.BulkMinerIds : new int[] { miner.MinerId };

            // A new facade is created for each command, with AuditUser attached. PoolsCommands
            // creates its facade with the same four flags.
            minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, AuditUser);

            if (commandType == WebCommandType.MinerReboot)
            {
                minerCmdFacade.Reboot(minerCmdFacade.ByIds(minerIds));
            }
            else if (commandType == WebCommandType.MinerStop)
            {
                minerCmdFacade.Stop(minerCmdFacade.ByIds(minerIds));
            }
            else if (commandType == WebCommandType.MinerRestart)
            {
                minerCmdFacade.Restart(minerCmdFacade.ByIds(minerIds));
            }
            else if (commandType == WebCommandType.MinerStart)
            {
                minerCmdFacade.Start(minerCmdFacade.ByIds(minerIds));
            }
            else if (commandType == WebCommandType.PoolAffectMiner)
            {
                // IsSingle decides whether ObjectId is read as a single-pool id or a group-pool
                // id.
                if (miner.IsSingle)
                    minerCmdFacade.PoolAddSingle(minerCmdFacade.ByIds(minerIds), miner.ObjectId);
                else
                    minerCmdFacade.PoolAddGroup(minerCmdFacade.ByIds(minerIds), miner.ObjectId);
            }
            else if (commandType == WebCommandType.PoolSwitchAffectMiner)
            {
                if (miner.IsSingle)
                    minerCmdFacade.PoolSwitchToSingle(minerCmdFacade.ByIds(minerIds), miner.ObjectId);
                else
                    minerCmdFacade.PoolSwitchToGroup(minerCmdFacade.ByIds(minerIds), miner.ObjectId);
            }
            else if (commandType == WebCommandType.PoolSaveDefault)
            {
                minerCmdFacade.PoolSaveDefault(minerCmdFacade.ByIds(minerIds));
            }
            else if (commandType == WebCommandType.DefaultAffectMiner)
            {
                // ObjectId is the first default pool. BulkObjectIds can carry the second and third
                // pools, and a negative entry leaves that slot unused. For example, BulkObjectIds
                // {7, -1} sets PoolId2 = 7 with UsePool2 = true and leaves pool 3 off.
                var batchCmd = new BatchDefaultPoolsCommand()
                {
                    CommandMethod = CommandMethodType.RestoreCache,
                    PoolId1 = miner.ObjectId
                };
                if (miner.BulkObjectIds != null)
                {
                    if (miner.BulkObjectIds.Length > 0 && miner.BulkObjectIds[0] >= 0)
                    {
                        batchCmd.PoolId2 = miner.BulkObjectIds[0];
                        batchCmd.UsePool2 = true;
                    }
                    if (miner.BulkObjectIds.Length > 1 && miner.BulkObjectIds[1] >= 0)
                    {
                        batchCmd.PoolId3 = miner.BulkObjectIds[1];
                        batchCmd.UsePool3 = true;
                    }
                }
                _batchManager.RunCommand(minerCmdFacade.ByIds(minerIds), batchCmd, AuditUser);
            }
            else if (commandType == WebCommandType.AsicModeSetNormal || commandType == WebCommandType.AsicModeSetLow)
            {
                // Value true selects normal power mode and false selects low power mode.
                var batchCmd = new BatchAmfPropertyCommand()
                {
                    PropertyType = AntminerWebPropertyType.Power,
                    Value = commandType == WebCommandType.AsicModeSetNormal
                };

                _batchManager.RunCommand(minerCmdFacade.ByIds(minerIds), batchCmd, AuditUser);
            }
            else if (commandType == WebCommandType.AsicTempLowSet || commandType == WebCommandType.AsicTempLowDisable)
            {
                // Value true turns the low-temperature setting on; false turns it off.
                var batchCmd = new BatchAmfPropertyCommand()
                {
                    PropertyType = AntminerWebPropertyType.Temperature,
                    Value = commandType == WebCommandType.AsicTempLowSet
                };
                _batchManager.RunCommand(minerCmdFacade.ByIds(minerIds), batchCmd, AuditUser);
            }
            else if (commandType == WebCommandType.AsicWorkModeChange)
            {
                // If the parameter is not a WebAsicParam, or its power mode matches none of the
                // three constants, mode stays null and no command is sent.
                var model = miner as WebAsicParam;
                var powerMode = model?.WhatsminerPowerMode;
                {
                    AsicWorkMode? mode = null;
                    if (powerMode == Constants.PowerModeNormal)
                    {
                        mode = AsicWorkMode.Normal;
                    }
                    else if (powerMode == Constants.PowerModeLow)
                    {
                        mode = AsicWorkMode.Low;
                    }
                    else if (powerMode == Constants.PowerModeHigh)
                    {
                        mode = AsicWorkMode.High;
                    }

                    if (mode.HasValue)
                    {
                        var batchCmd = new BatchWhatsminerConfigureCommand()
                        {
                            UpdatePowerMode = true,
                            PowerMode = mode.Value
                        };

                        _batchManager.RunCommand(minerCmdFacade.ByIds(minerIds), batchCmd, AuditUser);
                    }
                }
            }
            else if (commandType == WebCommandType.TemplateApply)
            {
                // The template and rule branches act miner by miner, and ObjectId is the template
                // or rule id.
                TemplatesCommands(minerIds, miner.ObjectId);
            }
            else if (commandType == WebCommandType.RuleExecute)
            {
                RulesCommands(minerIds, miner.ObjectId);
            }
            else if (commandType == WebCommandType.MinerMoveGroup)
            {
                MinerSingleGroupCommand(minerIds, miner.ObjectId);
            }
            else if (commandType == WebCommandType.MinerEnabled)
            {
                // Enabled is set on the current miner objects only. Nothing is saved here.
                MinerChangeEnabledForNext(minerIds, true);
            }
            else if (commandType == WebCommandType.MinerDisabled)
            {
                MinerChangeEnabledForNext(minerIds, false);
            }

            // Runs after every branch, including command types this method does not handle.
            WaitForUI();
        }

        /// <summary>
        /// Only the rule enable and disable types are handled here, and the model's ID is taken as
        /// the rule id.
        /// </summary>
        private void CustomTriggersCommands(WebCommandType commandType, IdIntNameModel miner, UserGroup ug)
        {
            if (commandType == WebCommandType.CustomTriggerRuleDisable || commandType == WebCommandType.CustomTriggerRuleEnable)
            {
                this.EnableDisableRule(miner.ID, commandType == WebCommandType.CustomTriggerRuleEnable);
            }
        }

        /// <summary>
        /// Pool ids come from BulkPoolIds for a bulk request, or from RuntimePoolId otherwise.
        /// Either way, all of them apply to the one miner named by MinerId.
        /// </summary>
        private void PoolsCommands(WebCommandType commandType, WebPoolParam miner)
        {
            List<int> poolIds;
            if (miner.IsBulkOperation())
                poolIds = miner.BulkPoolIds.ToList();
            else
                poolIds = new List<int>() { miner.RuntimePoolId };

            var minerId = miner.MinerId;

            // Each branch builds its own facade. An unhandled command type builds none but still
            // waits.
            if (commandType == WebCommandType.PoolAssignmentRuleDisable)
            {
                var minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, AuditUser);
                minerCmdFacade.PoolDisable(minerCmdFacade.ById(minerId), poolIds);
            }
            else if (commandType == WebCommandType.PoolAssignmentRuleEnable)
            {
                var minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, AuditUser);
                minerCmdFacade.PoolEnable(minerCmdFacade.ById(minerId), poolIds);
            }
            else if (commandType == WebCommandType.PoolAssignmentRulePrioritize)
            {
                var minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, AuditUser);
                minerCmdFacade.PoolPrioritize(minerCmdFacade.ById(minerId), poolIds);
            }
            else if (commandType == WebCommandType.PoolAssignmentRuleRemove)
            {
                var minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, AuditUser);
                minerCmdFacade.PoolRemove(minerCmdFacade.ById(minerId), poolIds);
            }

            WaitForUI();
        }

        private void DefaultPoolSaveCommands(WebCommandType commandType, WebDefaultPoolsParam param)
        {
            DefaultPoolsModel p = param?.Model;
            // A missing parameter or model returns quietly, so Execute still reports success.
            if (p == null)
                return;

            // Pool 1 is always set. Pools 2 and 3 take their Use flags from the model, and a
            // missing CustomPool2 or CustomPool3 becomes the default value of its type.
            var batchCmd = new BatchDefaultPoolsCommand()
            {
                CommandMethod = CommandMethodType.RestoreCache,

                PoolId1 = p.PoolId1,
                CustomPool1 = p.CustomPool1,
                Url1 = p.Url1,
                Worker1 = p.Worker1,
                WorkerPassword1 = p.WorkerPassword1,

                PoolId2 = p.PoolId2,
                UsePool2 = p.UsePool2,
                CustomPool2 = p.CustomPool2.GetValueOrDefault(),
                Url2 = p.Url2,
                Worker2 = p.Worker2,
                WorkerPassword2 = p.WorkerPassword2,

                PoolId3 = p.PoolId3,
                UsePool3 = p.UsePool3,
                CustomPool3 = p.CustomPool3.GetValueOrDefault(),
                Url3 = p.Url3,
                Worker3 = p.Worker3,
                WorkerPassword3 = p.WorkerPassword3,
            };
            // This facade is created without AuditUser, but the batch command is still run for
            // AuditUser.
            var minerCmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true);
            _batchManager.RunCommand(minerCmdFacade.ByIds(p.MinerIds), batchCmd, AuditUser);
        }

        /// <summary>
        /// The template is read as a ManagedMiner from the template collection. If either the miner
        /// or the template is not found, the call does nothing and raises no error.
        /// </summary>
        private void TemplatesCommands(int minerId, int templateId)
        {
            ManagedMiner miner = _managedMinerManager.GetById(minerId);
            ManagedMiner template = ObjectContainer.Get<IManagedTemplateCM>().GetById(templateId);

            if (miner != null && template != null)
            {
                var templateManager = new ManagedTemplateManager(AuditUser);

                templateManager.ApplyTemplate(template, new List<Infrastructure.Contracts.Miner.ManagedMiner> { miner });
            }
        }

        /// <summary>
        /// Applies the template to one miner at a time, so ids that are not found are skipped while
        /// the rest still get the template.
        /// </summary>
        private void TemplatesCommands(int[] minerIds, int templateId)
        {
            foreach (var minerId in minerIds)
            {
                TemplatesCommands(minerId, templateId);
            }
        }

        private void RulesCommands(int minerId, int ruleId)
        {
            var id = ruleId;
            var mp = ObjectContainer.Get<IMinerCollection>().GetById(minerId);
            // Only rules in the manual-trigger list can run here. Find gives null for any other
            // id, and then nothing happens.
            var ur = ObjectContainer.Get<IRuleCS>().GetManualTriggerRules().Find((x) => { return x.ID == id; });

            if (mp != null && ur != null)
            {
                ObjectContainer.Get<IRuleCS>().ExecuteRuleManually(ur, new System.Collections.Generic.List<MinerBase>() { mp }, AuditUser);
            }
        }

        /// <summary>
        /// Runs the rule separately for each miner. Unknown miner ids are skipped.
        /// </summary>
        private void RulesCommands(int[] minerIds, int ruleId)
        {
            foreach (var minerId in minerIds)
            {
                RulesCommands(minerId, ruleId);
            }
        }

        /// <summary>
        /// Gathers the current miner objects and skips unknown ids. It then raises a single move
        /// event for all of them, and only when at least one miner was found.
        /// </summary>
        private void MinerSingleGroupCommand(int[] minerIds, int targetGroupId)
        {
            var miners = new List<MinerBase>();
            foreach (var mid in minerIds)
            {
                var miner = ObjectContainer.Get<IMinerCollection>().GetCurrentById(mid);
                if (miner != null)
                {
                    miners.Add(miner);
                }
            }
            if (miners.Count > 0)
            {
                ObjectContainer.Get<IMinerGroupManager>().TriggerMinerMoveGroup(new MoveGroupEvent(miners, targetGroupId));
            }
        }

        /// <summary>
        /// Creates a new item or updates an existing one from a web model. A positive ID, or ID 0
        /// for a miner group provider, loads the stored item. A null ID, a negative ID, or an id
        /// that is not found gives a new item from CreateNewItem instead. An existing item is
        /// edited through its Clone, and only that result is passed to SaveItem. Afterwards the
        /// application context is saved.
        /// </summary>
        private T ModelReconstruct<T>(IReconstructor<T> model, ICollectionManager<T> collectionManager) where T : class, IConfigurable<T>
        {
            T output = default(T);
            if (model.ID > 0 || (model is MinerGroupModelProvider && model.ID == 0)) // miner group 0 is accepted even if it doesn't exist
            {
                output = collectionManager.GetById(model.ID.Value);
            }
            if (output == null)
            {
                output = collectionManager.CreateNewItem();
            }
            else
            {
                output = output.Clone();
            }

            model.ReconstructTo(ref output);
            collectionManager.SaveItem(output);
            ObjectContainer.Get<IApplContext>().SaveForceUiThread();

            return output;
        }

        private void ModelRemove<T>(string id, ICollectionManager<T> collectionManager) where T : class, IConfigurable<T>
        {
            int intId;
            // If the id does not parse, intId is 0. For example, "abc" leads to RemoveItem(0). The
            // context is saved either way.
            int.TryParse(id, out intId);
            collectionManager.RemoveItem(intId);
            ObjectContainer.Get<IApplContext>().SaveForceUiThread();
        }

        /// <summary>
        /// Returns the removed item, or null if the id was not found. The context is saved only
        /// when something was actually there.
        /// </summary>
        private T ModelRemoveR<T>(string id, ICollectionManager<T> collectionManager) where T : class, IConfigurable<T>
        {
            int intId;
            int.TryParse(id, out intId);
            var item = collectionManager.GetById(intId);
            collectionManager.RemoveItem(intId);
            if (item != null)
            {
                ObjectContainer.Get<IApplContext>().SaveForceUiThread();
            }
            return item;
        }

        /// <summary>
        /// Blocks the calling thread for 500 ms, and only when the processor was built with
        /// waitAfterCommand set to true.
        /// </summary>
        private void WaitForUI()
        {
            if (_needWait)
                Thread.Sleep(500);
        }

        /// <summary>
        /// Unknown ids are skipped. The flag is set on the current objects, and no save is
        /// triggered here.
        /// </summary>
        private void MinerChangeEnabledForNext(int[] mediatorIds, bool isEnabled)
        {
            foreach (var mediatorId in mediatorIds)
            {
                var mediator = ObjectContainer.Get<IMinerCollection>().GetCurrentById(mediatorId);
                if (mediator != null)
                    mediator.Enabled = isEnabled;
            }
        }

        /// <summary>
        /// Enables or disables a user rule
        /// </summary>
        /// <param name="ruleId"></param>
        /// <param name="isEnable"></param>
        public void EnableDisableRule(int ruleId, bool isEnable)
        {
            // An unknown rule id is ignored. The change is made on the rule object only, with no
            // explicit save.
            UserRule ur = ObjectContainer.Get<IUserRuleCM>().GetById(ruleId);
            if (ur != null)
                ur.Enabled = isEnable;
        }
    }
}
