using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.App.Shared.Notifications;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components.WebModels;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Shared.Security;
using GARVARO.Infrastructure;
using Nancy;
using Newtonsoft.Json;

namespace CaldeRia.Components.InterfaceProviders
{
    /// <summary>
    /// Answers the web interface's and the API's requests with the program's data as JSON, for
    /// the user group of the session.
    /// </summary>
    public class RequestProcessor
    {
        private readonly IResponseFormatter response;
        private readonly Request request;
        private readonly SessionProviderBase session;
        private readonly bool isWeb;

        public RequestProcessor(IResponseFormatter response, Request request, SessionProviderBase session, bool isWeb)
        {
            this.response = response;
            this.request = request;
            this.session = session;
            this.isWeb = isWeb;
        }

        private Response Json(object model)
        {
            var result = (Response)JsonConvert.SerializeObject(model);
            result.ContentType = "application/json";
            return result;
        }

        /// <summary> Runs the handler for a valid session; any other gets 401. </summary>
        private object Process(Func<UserGroup, object> handler)
        {
            if (!session.IsValidSession())
                return HttpStatusCode.Unauthorized;
            try
            {
                return handler(session.GetSessionUserGroup());
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Web request " + request.Path);
                return HttpStatusCode.InternalServerError;
            }
        }

        private static bool IsAdmin(UserGroup group)
        {
            return group == null || group.Mode == PrivilegeMode.Admin;
        }

        private static List<MinerBase> GetMiners(UserGroup group)
        {
            return ObjectContainer.Get<ISecurityManager>().FilterMiners(AppContext.Instance.MinerService.GetMinerList(), group);
        }

        private MinerBase GetRequestedMiner(dynamic parameters, UserGroup group)
        {
            int id = GetInt(parameters, "id");
            return GetMiners(group).Find(m => m.ID == id);
        }

        private int GetInt(dynamic parameters, string name)
        {
            int value;
            string text = parameters?[name].HasValue == true ? (string)parameters[name] : request.Query[name].HasValue ? (string)request.Query[name] : (string)request.Form[name];
            return int.TryParse(text, out value) ? value : 0;
        }

        /// <summary> The signed-in web user, or the API's user (u), as the audit records them. </summary>
        private AuditUser GetAuditUser()
        {
            var user = response.Context?.CurrentUser as WebUserIdentity;
            if (isWeb)
                return new AuditUser(user?.UserId ?? 0, user?.UserName ?? string.Empty, AuditSource.Web);
            int id = GetInt(null, "u");
            var account = PersistentConfig<ConfigData>.Data.SecuritySettings.UserAccountList.Find(a => a.ID == id);
            return new AuditUser(account?.ID ?? 0, account?.Username ?? string.Empty, AuditSource.Api);
        }

        /// <summary> The group may operate the miner: the MinerOperation permission the web models give its commands and pool changes by. </summary>
        private static bool MayOperate(MinerBase miner, UserGroup group)
        {
            return ObjectContainer.Get<ISecurityManager>().HasAccess(SecureFeatureType.MinerOperation, miner.ID, group);
        }

        /// <summary>
        /// Runs the command on the requested miner through the program's miner commands; a group that may not operate it,
        /// a command the miner does not offer now (its enabled features, as the web models give it), or a start the licence refuses, gets 403.
        /// </summary>
        private object MinerAction(dynamic parameters, MinerCommandType command)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                if (miner == null)
                    return HttpStatusCode.NotFound;
                if (!MayOperate(miner, group) || !miner.GetEnabledFeatures().Feature.HasFlag(command))
                    return HttpStatusCode.Forbidden;
                bool done = ObjectContainer.Get<IMinerCS>().ExecuteMinerActionAsync(new List<MinerBase> { miner }, command, GetAuditUser()).Result;
                return done ? HttpStatusCode.OK : HttpStatusCode.Forbidden;
            });
        }

        /// <summary> Sends the miner settings to the host's service, then runs the command on the miner. </summary>
        private object Deploy(ManagedMiner miner, MinerCommandType command)
        {
            miner.UpdateLinkedObjects();
            Host host = ObjectContainer.Get<IHostCM>().GetById(miner.HostId);
            if (host == null || !ObjectContainer.Get<IMinerServiceFacade>().UpdateSettingsAsync(host, PersistentConfig<ConfigData>.Data.MinerSettings).Result)
                return HttpStatusCode.ServiceUnavailable;
            bool done = ObjectContainer.Get<IMinerCS>().ExecuteMinerActionAsync(new List<MinerBase> { miner }, command, GetAuditUser()).Result;
            return done ? (object)Json(ToModel(miner)) : HttpStatusCode.Forbidden;
        }

        private static MinerModel ToModel(MinerBase miner)
        {
            return new MinerModel
            {
                ID = miner.ID,
                Name = miner.GetDescription(),
                Hostname = miner.GetHostname(),
                GroupID = miner.GroupID,
                Algorithm = miner.LastKnownAlgorithm,
                // Managed has aliases (Profit, Local...) that its name may come out as.
                MinerType = miner.Type == CaldeRia.Infrastructure.Contracts.Miner.MinerType.External ? "External" : "Managed",
                Enabled = miner.Enabled,
                IsRunning = miner.IsRunningState,
                // The pool the miner is taken to mine on, as the miner views show it.
                Pool = MinerPresentation.GetPoolDescription(miner, false),
                UpdatedUtc = miner.LastStatusUpdateUtc
            };
        }

        private static NotificationModel ToModel(Notification notification)
        {
            return new NotificationModel
            {
                ID = notification.ID,
                MinerID = notification.MinerID,
                MinerName = AppContext.Instance.MinerService.GetMiner(notification.MinerID)?.GetDescription(),
                Title = notification.Title,
                TimeUtc = notification.TimeUtc,
                Time = notification.TimeUtc.ToLocalTime().ToString(),
                Source = notification.Source,
                Message = notification.Message,
                IsAcknowledged = notification.IsAcknowledged,
                IsWarning = notification.Type == NotificationType.Warning
            };
        }

        public object GetUser()
        {
            return Process(group => Json(new UserModel
            {
                AuthenticationEnabled = PersistentConfig<ConfigData>.Data.InterfaceSettings.GetAuthorizationType() != RpcAuthenticationType.None,
                IsBuiltInAdmin = IsAdmin(group),
                HasOperations = IsAdmin(group) || SecurityFilter.HasAccessToFeature(SecureFeatureType.MinerOperation, group),
                HasPoolConfiguration = IsAdmin(group) || SecurityFilter.HasAccessToFeature(SecureFeatureType.PoolOperation, group)
            }));
        }

        public object GetNotifications()
        {
            return Process(group =>
            {
                var manager = ObjectContainer.Get<INotificationManager>();
                List<Notification> list = manager.GetListSorted();
                if (!IsAdmin(group))
                    list = AppContext.Instance.UserGroupService.FilterByUserGroup(list, group);
                var model = new NotificationsModel
                {
                    NotificationList = list.ConvertAll(ToModel),
                    NotificationCount = list.Count,
                    UnacknowledgedNotificationCount = list.Count(n => !n.IsAcknowledged),
                    CanAction = true
                };
                return Json(model);
            });
        }

        /// <summary> Acknowledges the session's notifications. </summary>
        public object PostNotifications()
        {
            return Process(group =>
            {
                ObjectContainer.Get<INotificationManager>().AcknowledgeAll(group);
                return HttpStatusCode.OK;
            });
        }

        /// <summary> Acknowledges or clears one notification (id), or all of the session's (id 0). </summary>
        public object SetNotifications(dynamic parameters)
        {
            return Process(group =>
            {
                var manager = ObjectContainer.Get<INotificationManager>();
                int id = GetInt(parameters, "id");
                bool clear = string.Equals((string)request.Form["action"] ?? (string)request.Query["action"], "clear", StringComparison.OrdinalIgnoreCase);
                if (clear)
                {
                    if (id == 0) manager.ClearAll(group); else manager.Clear(id, group);
                }
                else
                {
                    if (id == 0) manager.AcknowledgeAll(group); else manager.Acknowledge(id, group);
                }
                return HttpStatusCode.OK;
            });
        }

        public object GetSummary()
        {
            return Process(group =>
            {
                List<MinerBase> miners = GetMiners(group);
                bool countDisabled = PersistentConfig<ConfigData>.Data.DashboardSettings.CountDisabledMiners;
                return Json(new DashboardModel
                {
                    TotalCount = miners.Count(m => m.Enabled || countDisabled),
                    RunningCount = miners.Count(m => (m.Enabled || countDisabled) && m.IsRunningState),
                    DashboardBalance = new App.Shared.MiningUi.Presentation.DashboardPresentation(group).GetBalance()
                });
            });
        }

        public object GetMiners()
        {
            return Process(group => Json(GetMiners(group).ConvertAll(ToModel)));
        }

        public object GetMiner(dynamic parameters)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                return miner == null ? (object)HttpStatusCode.NotFound : Json(ToModel(miner));
            });
        }

        /// <summary>
        /// Enables or disables a miner (form field enabled) through the program's miner commands (a
        /// managed one by its host), which ask the licence manager before enabling; a refused change, or a group
        /// that may not operate the miner, gets 403.
        /// </summary>
        public object PostMiner(dynamic parameters)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                if (miner == null)
                    return HttpStatusCode.NotFound;
                if (!MayOperate(miner, group))
                    return HttpStatusCode.Forbidden;
                bool enabled;
                if (bool.TryParse((string)request.Form["enabled"], out enabled) && enabled != miner.Enabled)
                {
                    MinerCommandType command = miner is ExternalMiner
                        ? (enabled ? MinerCommandType.EnableConnection : MinerCommandType.DisableConnection)
                        : (enabled ? MinerCommandType.StartConnection : MinerCommandType.StopConnection);
                    ObjectContainer.Get<IMinerCS>().EnableDisableConnectionAsync(new List<MinerBase> { miner }, command, GetAuditUser()).Wait();
                    if (miner.Enabled != enabled)
                        return HttpStatusCode.Forbidden;
                }
                return Json(ToModel(miner));
            });
        }

        /// <summary> The miner with the pools it reported in its last status. </summary>
        public object GetMinerDetail(dynamic parameters)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                if (miner == null)
                    return HttpStatusCode.NotFound;
                MinerModel model = ToModel(miner);
                model.PoolList = ToPoolModels(miner);
                return Json(model);
            });
        }

        private static List<PoolModel> ToPoolModels(MinerBase miner)
        {
            var pools = miner.StatusUpdate?.PoolStatusList ?? new List<PoolStatus>();
            return pools.Select(p => new PoolModel { ID = p.RuntimeId, Name = p.Url, Description = p.User }).ToList();
        }

        /// <summary> The pools the miner reported in its last status. </summary>
        public object GetMinerPools(dynamic parameters)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                return miner == null ? (object)HttpStatusCode.NotFound : Json(ToPoolModels(miner));
            });
        }

        public object GetMinerPool(dynamic parameters)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                int poolIndex = GetInt(parameters, "pool");
                var pool = miner?.StatusUpdate?.PoolStatusList?.Find(p => p.RuntimeId == poolIndex);
                return pool == null ? (object)HttpStatusCode.NotFound : Json(new PoolModel { ID = pool.RuntimeId, Name = pool.Url, Description = pool.User });
            });
        }

        /// <summary> Enables, disables, prioritizes or removes (form field action) a pool the miner reported; for a group that may operate the miner. </summary>
        public object PostMinerPool(dynamic parameters)
        {
            return Process(group =>
            {
                MinerBase miner = GetRequestedMiner(parameters, group);
                var pools = new List<int> { GetInt(parameters, "pool") };
                if (miner?.StatusUpdate?.PoolStatusList?.Find(p => p.RuntimeId == pools[0]) == null)
                    return HttpStatusCode.NotFound;
                if (!MayOperate(miner, group))
                    return HttpStatusCode.Forbidden;
                IMinerCmdFacade commands = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(false, true, true, false, GetAuditUser());
                switch (((string)request.Form["action"] ?? string.Empty).ToLowerInvariant())
                {
                    case "enable": commands.PoolEnable(commands.ByMiner(miner), pools); break;
                    case "disable": commands.PoolDisable(commands.ByMiner(miner), pools); break;
                    case "prioritize": commands.PoolPrioritize(commands.ByMiner(miner), pools); break;
                    case "remove": commands.PoolRemove(commands.ByMiner(miner), pools); break;
                    default: return HttpStatusCode.BadRequest;
                }
                return HttpStatusCode.OK;
            });
        }

        private static ISinglePoolCM SinglePools => ObjectContainer.Get<ISinglePoolCM>();

        /// <summary> The group may change pools, and the pool (a new one: id 0) is one of its set. </summary>
        private static bool MayChangePool(UserGroup group, int id)
        {
            var security = ObjectContainer.Get<ISecurityManager>();
            return security.HasAccess(SecureFeatureType.PoolOperation, group) && (id == 0 || security.HasAccess(SecureFeatureType.PoolOperation, id, group));
        }

        private static PoolModel ToModel(SinglePool pool)
        {
            return new PoolModel { ID = pool.ID, Name = pool.Url, Description = pool.Description, CanRemove = pool.CanRemove() };
        }

        public object GetSinglePoolList()
        {
            return Process(group => Json(SinglePools.GetAll().ConvertAll(ToModel)));
        }

        public object GetSinglePool(dynamic parameters)
        {
            return Process(group =>
            {
                int id = GetInt(parameters, "id");
                SinglePool pool = SinglePools.GetById(id);
                return pool == null ? (object)HttpStatusCode.NotFound : Json(ToModel(pool));
            });
        }

        /// <summary> Adds the pool (id 0) or changes the one with its id. </summary>
        public object PostSinglePool(dynamic parameters, SinglePoolModelProvider model)
        {
            return Process(group =>
            {
                if (model == null || string.IsNullOrEmpty(model.Url))
                    return HttpStatusCode.BadRequest;
                if (!MayChangePool(group, model.ID))
                    return HttpStatusCode.Forbidden;
                SinglePool pool = model.ID == 0 ? SinglePools.CreateNewItem() : SinglePools.GetById(model.ID)?.Clone();
                if (pool == null)
                    return HttpStatusCode.NotFound;
                pool.Description = model.Description;
                pool.Url = model.Url;
                pool.WorkerName = model.WorkerName;
                pool.PlainWorkerPassword = model.WorkerPassword;
                if (!string.IsNullOrEmpty(model.Algorithm))
                {
                    pool.UseCustomAlgorithm = true;
                    pool.CustomAlgorithm = model.Algorithm;
                }
                SinglePools.CommitItem(pool);
                AppContext.Instance.SaveConfig();
                return Json(ToModel(pool));
            });
        }

        public object DeleteSinglePool(dynamic parameters)
        {
            return Process(group =>
            {
                int id = GetInt(parameters, "id");
                if (SinglePools.GetById(id) == null)
                    return HttpStatusCode.NotFound;
                if (!MayChangePool(group, id))
                    return HttpStatusCode.Forbidden;
                SinglePools.RemoveAndCommit(id);
                AppContext.Instance.SaveConfig();
                return HttpStatusCode.OK;
            });
        }

        public object GetCoins()
        {
            return Process(group => Json(ObjectContainer.Get<ICoinStore>().GetCoinList(true, false).Select(c => new CoinInfoModel { DisplayName = c.ShortName, ShortName = c.ShortName, Algorithm = c.Algorithm }).ToList()));
        }

        public object SetMinerStop(dynamic parameters)
        {
            return MinerAction(parameters, MinerCommandType.StopCommand);
        }

        /// <summary> Cancels the stop: the miner starts again. </summary>
        public object CancelMinerStop(dynamic parameters)
        {
            return MinerAction(parameters, MinerCommandType.StartCommand);
        }

        public object SetMinerRestart(dynamic parameters)
        {
            return MinerAction(parameters, MinerCommandType.RestartCommand);
        }

        public object GetManagedTemplates()
        {
            return Process(group => Json(PersistentConfig<ConfigData>.Data.ManagedTemplateList.Select(t => new IdNameModel(t.ID.ToString(), t.GetDescription())).ToList()));
        }

        /// <summary> Sends the managed miner's settings to its host again and restarts it; for a group that may operate it. </summary>
        public object RedeployMiner(dynamic parameters)
        {
            return Process(group =>
            {
                var miner = GetRequestedMiner(parameters, group) as ManagedMiner;
                return miner == null ? HttpStatusCode.NotFound : MayOperate(miner, group) ? Deploy(miner, MinerCommandType.RestartCommand) : HttpStatusCode.Forbidden;
            });
        }

        /// <summary> A new managed miner from the template on the host, sent to the host and started; for a group that may add miners. </summary>
        public object DeployMiner(dynamic parameters)
        {
            return Process(group =>
            {
                if (!ObjectContainer.Get<ISecurityManager>().HasAccess(SecureFeatureType.AddNewMiner, group))
                    return HttpStatusCode.Forbidden;
                ManagedMiner template = ObjectContainer.Get<IManagedTemplateCM>().GetById(GetInt(parameters, "template"));
                Host host = ObjectContainer.Get<IHostCM>().GetById(GetInt(parameters, "host"));
                if (template == null || host == null)
                    return HttpStatusCode.NotFound;
                var miners = ObjectContainer.Get<IManagedMinerCM>();
                ManagedMiner miner = miners.CreateNewItem();
                miner.HostId = host.ID;
                miners.CommitItem(miner);
                miner = miners.GetById(miner.ID);
                ObjectContainer.Get<IMinerCS>().ApplyManagedTemplateAsync(template, new List<ManagedMiner> { miner }, GetAuditUser());
                return Deploy(miner, MinerCommandType.StartCommand);
            });
        }
    }
}
