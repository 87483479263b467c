/*
 * Keeps the local application in sync with a cloud service on two background threads started by
 * Run. The state thread repeatedly runs a sync cycle: it pulls and executes remote commands,
 * uploads an LZ4-compressed snapshot of dashboard data, and pushes alert settings, all paced by a
 * shared timed blocker. The lambda thread drains a queue filled by AddLambdaRequest and posts each
 * request, subject to a request limiter. The SettingsChanged handler updates the fields the sync
 * loop reads (state, pending alert flag, interval). Every cloud URL carries the registration email
 * and an AES-encrypted password, each Base64-encoded and URL-encoded.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Cloud.CommandProcessor;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Cloud;
using CaldeRia.App.Shared.WebModels;
using CaldeRia.Infrastructure.Cloud.CommandModels;
using CaldeRia.Infrastructure.Cloud.ConfigModels;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.SubscriptionModels;
using CaldeRia.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Converter;
using GARVARO.Infrastructure.Crypto;
using GARVARO.Infrastructure.GUI;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using K4os.Compression.LZ4;

namespace CaldeRia.App.Shared.Cloud
{
    /// <summary>
    /// Its fields are read and written from the settings-change handler, the state thread and the
    /// lambda thread without locks. Only the CloudStateChanged delegate is updated atomically.
    /// </summary>
    public class CloudManager : ICloudManager, ICloudCS
    {
        #region Private Fields
        /// <summary>
        /// Display text for each of the four CloudState values. GetStateDisplay indexes it
        /// directly, so any other value throws KeyNotFoundException.
        /// </summary>
        private Dictionary<CloudState, string> _cloudStateList;
        /// <summary>
        /// Gates whether a sync cycle may do work. Its timing is reset by settings changes, upload
        /// results and the fast-polling transition.
        /// </summary>
        private TimedBlocker _tbCloudUpdateTime;
        /// <summary>
        /// Limits how often the "Update Now" line is written to the log.
        /// </summary>
        private TimedBlocker _tbLogUpdateTime;
        /// <summary>
        /// Limits how often the size and timing line is logged after a compressed upload in
        /// SendCloudServerMessage.
        /// </summary>
        private TimedBlocker _tbLambdaMessage;
        /// <summary>
        /// Checked once per lambda request. A request refused by CanContinue is logged and dropped,
        /// not requeued.
        /// </summary>
        private RequestLimiter _lambdaRequestLimiter;
        #endregion Private Fields

        #region Private Instance Fields

        /// <summary>
        /// Producer is AddLambdaRequest and consumer is ProcessLambdaRequests. It is built with the
        /// shutdown token.
        /// </summary>
        private readonly MessageQueue<LambdaRequest> _lambdaQueue;
        /// <summary>
        /// True while fast polling is active after a pull returned commands. It reverts 120 seconds
        /// after the last such pull, timed by _pendingLogTransitionTimeUtc.
        /// </summary>
        private bool _pendingLogTransition;
        private DateTime _pendingLogTransitionTimeUtc;

        /// <summary>
        /// Last known state, so CloudStateChanged fires only when the configured state really
        /// differs.
        /// </summary>
        private CloudState _cloudState;

        /// <summary>
        /// Backing delegate for CloudStateChanged. It is replaced, never mutated, by the add and
        /// remove accessors.
        /// </summary>
        private EventHandler _cloudStateChanged;

        /// <summary>
        /// Clone of the alert settings taken when a change was last detected. It is compared with
        /// EqualsClone to spot later edits.
        /// </summary>
        private CloudAlertSettings _lastCloudAlertSettings;
        /// <summary>
        /// The interval last applied to _tbCloudUpdateTime, so a settings event resets the blocker
        /// only when the interval actually changes.
        /// </summary>
        private int _lastCloudUpdateInterval;
        /// <summary>
        /// Set when the alert config must be uploaded. The sync cycle clears it before sending and
        /// sets it again on failure, so a failed upload is retried on the next passing cycle.
        /// </summary>
        private bool _alertSettingsPending;

        /// <summary>
        /// Created on the state thread in SendState before its loop starts, and used only from that
        /// thread.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// CamelCase names with nulls omitted, used by SerializeObject for lambda bodies and config
        /// uploads. The state upload uses Utf8Json instead, so these rules do not apply to it.
        /// </summary>
        private JsonSerializerSettings _jsonSerializerSettings;

        private ISecurityManager _securityManager;
        private ConfigData _configData;
        private IApplContext _applContext;
        #endregion Private Instance Fields

        #region CTOR

        /// <summary>
        /// All resolved dependencies must already be registered in ObjectContainer. A non-empty
        /// overrideApiUrl replaces the shared static base URL for every reader of
        /// ClientServerConstants.CloudBaseUrl, not just this instance.
        /// </summary>
        public CloudManager(string overrideApiUrl = null)
        {
            if (!string.IsNullOrEmpty(overrideApiUrl))
                ClientServerConstants.CloudBaseUrl = overrideApiUrl;


            _cloudStateList = new Dictionary<CloudState, string>
            {
                { CloudState.Disabled, Loc.GetString("LID_GLB__Disabled") },
                { CloudState.EnableBasic, Loc.GetString("LID_CLM__HeartbeatOnly") },
                { CloudState.EnableMonitoring, Loc.GetString("LID_CLM__HeartbeatAndStats") },
                { CloudState.EnableAll, Loc.GetString("LID_CLM__WithRemoteAccess") }
            };

            _tbLogUpdateTime = new TimedBlocker(10, 0);
            _tbLambdaMessage = new TimedBlocker(2, 0);
            _lambdaRequestLimiter = new RequestLimiter(200, 500, 4000);
            _lambdaQueue = new MessageQueue<LambdaRequest>(ObjectContainer.Get<IShutdownToken>());

            _jsonSerializerSettings = new JsonSerializerSettings
            {
                ContractResolver  = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };

            _securityManager = ObjectContainer.Get<ISecurityManager>();
            _configData = ObjectContainer.Get<ConfigData>();
            _applContext = ObjectContainer.Get<IApplContext>();

            // The initial state comes from config. Alert settings start pending whenever the cloud
            // is not Disabled, so the first cycle that passes the blocker uploads them even if
            // they are unchanged.
            _cloudState = _configData.InterfaceSettings.CloudState;
            _lastCloudAlertSettings = _configData.InterfaceSettings.CloudAlertSettings.Clone();
            _alertSettingsPending = _configData.InterfaceSettings.CloudState != CloudState.Disabled;

            // Cloud Update Interval
            _tbCloudUpdateTime = new TimedBlocker(0, GetUpdateInterval());
            // Cached so SettingsManager_SettingsChanged can tell whether the effective interval
            // moved.
            _lastCloudUpdateInterval = GetUpdateInterval();

            // Settings changed event
            _applContext.SettingsChanged += SettingsManager_SettingsChanged;
        }
        #endregion CTOR

        #region ICloudManager
        public event EventHandler CloudStateChanged
        {
            // Lock-free add: it retries the CompareExchange until no other thread swapped the
            // delegate between the read and the write. Remove below works the same way.
            add
            {
                EventHandler priorHandler = this._cloudStateChanged;
                EventHandler comparand;
                do
                {
                    comparand = priorHandler;
                    EventHandler value2 = ( EventHandler ) Delegate.Combine(comparand, value);
                    priorHandler = Interlocked.CompareExchange<EventHandler>(ref this._cloudStateChanged, value2, comparand);
                }
                while (priorHandler != comparand);
            }
            remove
            {
                EventHandler priorHandler = this._cloudStateChanged;
                EventHandler comparand;
                do
                {
                    comparand = priorHandler;
                    EventHandler value2 = ( EventHandler ) Delegate.Remove(comparand, value);
                    priorHandler = Interlocked.CompareExchange<EventHandler>(ref this._cloudStateChanged, value2, comparand);
                }
                while (priorHandler != comparand);
            }
        }

        /// <summary>
        /// Starts the state thread and the lambda thread. Both are background threads, so they do
        /// not keep the process alive. A second call would start a second pair sharing the same
        /// fields.
        /// </summary>
        public void Run()
        {
            new Thread(SendState)
            {
                Name         = "CloudManagerA",
                IsBackground = true
            }.Start();

            new Thread(ProcessLambdaRequests)
            {
                Name         = "CloudManagerB",
                IsBackground = true
            }.Start();
        }

        /// <summary>
        /// The loop checks for shutdown only between requests, since BlockingDequeue blocks. An
        /// exception from one request is logged and the loop moves on, and a null dequeue result is
        /// ignored.
        /// </summary>
        private void ProcessLambdaRequests()
        {
            while (!ObjectContainer.Get<IShutdownToken>().IsShuttingDown)
            {
                try
                {
                    LambdaRequest request = _lambdaQueue.BlockingDequeue();

                    if (request != null)
                        ServeLambdaRequest(request);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, silentMessage: true);
                }
            }

            Logger.LogMessage("Cloud Lambda Messenger Shutdown");
        }

        private void SendState()
        {
            // Waits 10 seconds before the first cycle, returning early if shutdown begins. The
            // HttpClient is created after this wait.
            ObjectContainer.Get<IShutdownToken>().SleepSecondsObserveShutdown(10);

            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            while (!ObjectContainer.Get<IShutdownToken>().IsShuttingDown)
            {
                try
                {
                    // Blocking on the task keeps cycles strictly sequential. The one-second sleep
                    // only sets how often the blocker is polled; real pacing comes from
                    // _tbCloudUpdateTime.
                    RunSyncCycleAsync().GetAwaiter().GetResult();
                    ObjectContainer.Get<IShutdownToken>().SleepSecondsObserveShutdown(1);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, silentMessage: true);
                }
            }

            Logger.LogMessage("Cloud Send Shutdown");
        }

        public string GetStateDisplay(CloudState state) => _cloudStateList[state];

        #endregion ICloudManager

        #region Private Helper Methods - Config

        /// <summary>
        /// Runs whenever application settings change. The state is checked first because a state
        /// change also forces the alert config to be resent, and the interval is checked last.
        /// </summary>
        private void SettingsManager_SettingsChanged(object sender, EventArgs e)
        {
            bool changed = _cloudState != _configData.InterfaceSettings.CloudState;

            if (changed)
            {
                _cloudState = _configData.InterfaceSettings.CloudState;
                _cloudStateChanged?.Invoke(this, EventArgs.Empty);
            }

            // Notifications Updates
            if (!_configData.InterfaceSettings.CloudAlertSettings.EqualsClone(_lastCloudAlertSettings) || changed)
            {
                _lastCloudAlertSettings = _configData.InterfaceSettings.CloudAlertSettings.Clone();
                _alertSettingsPending   = true;
            }

            // A new interval cancels any fast polling and restarts the blocker with that interval.
            int interval = GetUpdateInterval();

            if (_lastCloudUpdateInterval != interval)
            {
                _pendingLogTransition   = false;
                _lastCloudUpdateInterval = interval;
                _tbCloudUpdateTime.UpdateTimed(0, interval);                
            }
        }

        /// <summary>
        /// Floors the configured interval at 10. For example, 0 or 5 becomes 10, while 60 stays 60.
        /// </summary>
        private int GetUpdateInterval() => Math.Max(10, _configData.InterfaceSettings.CloudUpdateInterval);
        #endregion Private Helper Methods - Config

        #region Private Helper Methods - CloudValues

        /// <summary>
        /// Does nothing unless an update is required or alerts are pending, and the blocker passes.
        /// Trace in EnableAll: a pull returns commands, so the blocker switches to the short
        /// interval and fast polling starts. An OK upload then does not restore the normal
        /// interval. Once 120 seconds pass with no further commands, the next cycle restores
        /// GetUpdateInterval.
        /// </summary>
        private async Task RunSyncCycleAsync()
        {
            bool requiresUpdate = RequiresUpdate();

            try
            {
                if ((requiresUpdate || _alertSettingsPending) && _tbCloudUpdateTime.TryPass())
                {
                    if (_tbLogUpdateTime.TryPass())
                    {
                        Logger.LogMessage($"Cloud: Update Now! - State: {_configData.InterfaceSettings.CloudState} - Update: {requiresUpdate}");
                    }

                    if (requiresUpdate)
                    {
                        // Ends fast polling 120 seconds after the last pull that executed
                        // commands.
                        if (_pendingLogTransition && DateTime.UtcNow > _pendingLogTransitionTimeUtc.AddSeconds(120))
                        {
                            _pendingLogTransition = false;
                            _tbCloudUpdateTime.UpdateTimed(0, GetUpdateInterval());
                        }

                        // Short-circuit order means commands are pulled only in EnableAll.
                        // SendPulls returns true only when commands were run for the matching
                        // user.
                        if (_configData.InterfaceSettings.CloudState == CloudState.EnableAll && SendPulls())
                        {
                            _pendingLogTransitionTimeUtc = DateTime.UtcNow;

                            // The short interval is applied only on entry. Later successful pulls
                            // just move the timestamp forward, which extends the fast phase.
                            if (!_pendingLogTransition)
                            {
                                _pendingLogTransition = true;
                                _tbCloudUpdateTime.UpdateTimed(0, 4);
                            }
                        }

                        // The state upload runs on every update cycle, whether or not anything was
                        // pulled.
                        var code = await SendUploadState();

                        if (code == HttpStatusCode.OK)
                        {
                            _configData.InterfaceSettings.CloudLastSendSuccessUtc = DateTime.UtcNow;

                            // While fast polling, a successful upload leaves the short interval in
                            // place.
                            if (!_pendingLogTransition)
                                _tbCloudUpdateTime.UpdateTimed(0, GetUpdateInterval());
                        }
                        else if (code == HttpStatusCode.PaymentRequired)
                        {
                            // Other status codes, including the 424 and 400 results from
                            // SendUploadState, leave the blocker timing unchanged.
                            _tbCloudUpdateTime.UpdateTimed(15, 0);
                        }
                    }

                    // This can run when requiresUpdate is false, for example when the state is
                    // EnableBasic without the unavailable alert but a settings change marked
                    // alerts pending.
                    if (_alertSettingsPending)
                    {
                        // Cleared before sending, so a settings change during the upload sets it
                        // again and triggers another send even if this one succeeds.
                        _alertSettingsPending = false;
                        Logger.LogMessage("Cloud: Send Config Upload");
                        if (!SendConfigNotifications())
                            _alertSettingsPending = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Cloud: Send State Failed - State: " + _configData.InterfaceSettings.CloudState);
            }
        }

        /// <summary>
        /// Send Pulls, returns true if at least SOMETHING was downloaded
        /// </summary>
        /// <returns></returns>
        private bool SendPulls()
        {
            // Downloads pending commands and runs them only if the server's UserId matches the
            // local registration email, ignoring case. An exception anywhere, including in a
            // command's deserialization, stops the remaining commands and returns false.
            CommandPullResponse jObjectPullResponse;
            UserAccount userAccount;
            UserGroup userGroup;
            AuditUser auditUser;

            bool ret = false;

            try
            {
                // Without a registration email, nothing is downloaded.
                string encodedEmail = GetUrlEncodedEmail();

                if (string.IsNullOrEmpty(encodedEmail))
                {
                    Logger.LogWarning("Cloud: Download Failed - Invalid e-mail");
                    return false;
                }

                string downloadedCommands = WebHelper.SafeDownloadString(
                    string.Format(ClientServerConstants.CLOUD_API_FORMAT_DOWNLOAD, encodedEmail, GetUrlEncodedPassword(_configData.InterfaceSettings.CloudPlainPassword), _configData.InterfaceSettings.CloudSite));

                if (downloadedCommands != null)
                {
                    jObjectPullResponse = JsonConvert.DeserializeObject<CommandPullResponse>(downloadedCommands);

                    // Needs a response with at least one command and a non-empty UserId, otherwise
                    // nothing runs and false is returned.
                    if (jObjectPullResponse != null && jObjectPullResponse.WebCommandList.Count > 0 && !string.IsNullOrEmpty(jObjectPullResponse.UserId))
                    {
                        Logger.LogMessage("Cloud: Executing Commands, Count= " + jObjectPullResponse.WebCommandList.Count);

                        if (jObjectPullResponse.UserId.Equals(_configData.RegistrationSettings.Email, StringComparison.OrdinalIgnoreCase))
                        {
                            // One processor is reused for every command, and its AuditUser is
                            // reassigned before each Execute.
                            AuditUser sharedAuditUser = new AuditUser(0, "Cloud User Main Account", AuditSource.Cloud);
                            WebCommandProcessor wcp = new WebCommandProcessor(false, sharedAuditUser);

                            foreach (WebCommand wc in jObjectPullResponse.WebCommandList)
                            {
                                userGroup = null;
                                userAccount = null;
                                auditUser = null;

                                // SubAccount Handling

                                if (!string.IsNullOrEmpty(wc.SubAccountId))
                                {
                                    // A command tied to a sub-account runs as that account and
                                    // with its user group. If either the account or its group is
                                    // missing, the command is skipped.
                                    userAccount = ObjectContainer.Get<IUserAccountCM>().GetCloudUserAccount(wc.SubAccountId);

                                    if (userAccount == null)
                                    {
                                        Logger.LogMessage($"Cloud: Executing Commands - SubAccount {wc.SubAccountId} not found, skipping cloud command.");
                                        continue;
                                    }

                                    userGroup = ObjectContainer.Get<IUserGroupCM>().GetById(userAccount.UserGroupID);

                                    if (userGroup == null)
                                    {
                                        Logger.LogMessage($"Cloud: Executing Commands - Usergroup for SubAccount {wc.SubAccountId} not found, skipping cloud command.");
                                        continue;
                                    }

                                    auditUser = new AuditUser(userAccount.ID, userAccount.GetName(), AuditSource.Cloud);
                                }
                                else
                                {
                                    // A main-account command runs as the shared audit user, with a
                                    // null user group.
                                    auditUser = sharedAuditUser;
                                }

                                // Picks the parameter type. AsicWorkModeChange is tested first, so
                                // it wins over its classification. For example, a Pool-classified
                                // command gets WebPoolParam. A type matching no branch keeps
                                // whatever ParametersObject it arrived with.
                                WebCommandTypeClassification classification = wc.GetClassification();

                                if (wc.CommandType == WebCommandType.AsicWorkModeChange)
                                    wc.ParametersObject = JsonConvert.DeserializeObject<WebAsicParam>(wc.CommandParameters);
                                else if (classification == WebCommandTypeClassification.Miner)
                                    wc.ParametersObject = JsonConvert.DeserializeObject<WebMinerParam>(wc.CommandParameters);
                                else if (classification == WebCommandTypeClassification.Pool)
                                    wc.ParametersObject = JsonConvert.DeserializeObject<WebPoolParam>(wc.CommandParameters);
                                else if (classification == WebCommandTypeClassification.Notification)
                                    wc.ParametersObject = JsonConvert.DeserializeObject<WebNotificationParam>(wc.CommandParameters);
                                else if (classification == WebCommandTypeClassification.CustomTrigger)
                                    wc.ParametersObject = JsonConvert.DeserializeObject<IdIntNameModel>(wc.CommandParameters);
                                else if (wc.CommandType == WebCommandType.DefaultPoolSettings)
                                    wc.ParametersObject = JsonConvert.DeserializeObject<WebDefaultPoolsParam>(wc.CommandParameters);

                                wcp.AuditUser = auditUser;
                                wcp.Execute(wc, "Cloud", userGroup);
                            }

                            // True once the batch is processed, even if some commands were skipped
                            // for missing accounts.
                            ret = true;
                        }
                        else
                        {
                            Logger.LogWarning("Cloud: Server Email " + jObjectPullResponse.UserId + " does not match local email " + _configData.RegistrationSettings.Email);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Cloud - SendPulls: ");
            }

            return ret;
        }

        /// <summary>
        /// Old (just heartbeat) way, still used to verify user
        /// </summary>
        /// <returns></returns>
        private async Task<HttpStatusCode> SendUploadState()
        {
            // Returns BadRequest without any network call when the email or password is missing.
            // It returns the server status on a completed POST, ServiceUnavailable when the POST
            // throws, and status 424 when building or serializing the payload throws.
            try
            {
                string encodedEmail = GetUrlEncodedEmail();

                if (string.IsNullOrEmpty(encodedEmail))
                {
                    Logger.LogWarning("Cloud: Upload Aborted - Invalid e-mail");
                    return HttpStatusCode.BadRequest;
                }

                if (string.IsNullOrEmpty(_configData.InterfaceSettings.CloudPlainPassword))
                {
                    Logger.LogWarning("Cloud: Upload Aborted - Invalid Password");
                    return HttpStatusCode.BadRequest;
                }

                // Passed to the index and notification providers when the state is anything but
                // EnableAll.
                bool justMachineState = _configData.InterfaceSettings.CloudState != CloudState.EnableAll;

                CaldeRia.Infrastructure.Cloud.WebModels.CloudUpload cloudUpload = new CaldeRia.Infrastructure.Cloud.WebModels.CloudUpload();

                // The full snapshot is built only for EnableAll and EnableMonitoring. In other
                // states the upload carries SystemId and whatever CloudUpload sets by default.
                if (IsLoggedInWithRemote())
                {
                    DashboardModelProvider dmp = new DashboardModelProvider();
                    dmp.Populate(new MiningUi.Presentation.DashboardPresentation(_securityManager.CompletePermissionsGroup), _securityManager.CompletePermissionsGroup);
                    cloudUpload.DashboardModel = dmp;

                    IndexModelProvider imp = new IndexModelProvider(justMachineState, false, true);
                    imp.Populate(_securityManager.CompletePermissionsGroup, false);
                    cloudUpload.IndexModel = imp;

                    // The miner count also appears in the upload URL.
                    cloudUpload.MinerCount = imp.GetMinerLicenseUsage();

                    NotificationsModelProvider nmp = new NotificationsModelProvider(justMachineState);
                    nmp.Populate(_securityManager.CompletePermissionsGroup);
                    cloudUpload.NotificationsModel = nmp;

                    PoolSoftwareModelProvider psmp = new PoolSoftwareModelProvider();
                    psmp.Populate();
                    cloudUpload.PoolSoftwareModel = psmp;

                    AccountModelProvider amp = new AccountModelProvider();
                    amp.Populate();
                    cloudUpload.AccountModel = amp;

                    HeatMapsModelProvider hmp = new HeatMapsModelProvider();
                    hmp.Populate(_securityManager.CompletePermissionsGroup);
                    cloudUpload.HeatMapsModel = hmp;

                    // DateTime.Now.ToString uses the current culture's format.
                    cloudUpload.MetaModel.LocalTime = DateTime.Now.ToString();
                    cloudUpload.MetaModel.Version = AssemblyHelper.GetVersionString();                    
                    cloudUpload.MetaModel.WebSettings = MetadataHelper.GetWebSettings(_securityManager.CompletePermissionsGroup);
                }

                cloudUpload.SystemId = _configData.InterfaceSettings.CloudSite;

                // Serialized with Utf8Json to raw UTF-8 bytes, which the byte overload of
                // SendCloudServerMessage compresses.
                byte[] utf8 = Utf8Json.JsonSerializer.Serialize(cloudUpload);

                return await SendCloudServerMessage(
                    string.Format(ClientServerConstants.CLOUD_API_FORMAT_UPLOAD, encodedEmail, GetUrlEncodedPassword(_configData.InterfaceSettings.CloudPlainPassword), cloudUpload.SystemId, cloudUpload.MinerCount), utf8);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Cloud: Upload Failed - ");
                // 424 is neither OK nor PaymentRequired, so RunSyncCycleAsync leaves the blocker
                // timing unchanged.
                return (HttpStatusCode)424;
            }
        }

        /// <summary>
        /// Just verify, returns error, does nothing with result
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public Task<bool> VerifyPassword(string password)
        {
            // Runs synchronously and returns an already completed task. It checks the supplied
            // password rather than the stored one, and is true when SafePostJson returns a
            // non-null response.
            return Task.FromResult(WebHelper.SafePostJson(
                string.Format(ClientServerConstants.CLOUD_API_FORMAT_VERIFY, GetUrlEncodedEmail(), GetUrlEncodedPassword(password)), null) != null);
        }

        public async Task<SubscriptionInfo> GetSubscriptionInfo(string password)
        {
            // Starts as InvalidUsername, which stays in place when the download returns null or
            // parsing fails.
            SubscriptionInfo ret = new SubscriptionInfo();

            ret.RequestResult = CloudResult.InvalidUsername;

            try
            {
                string str = await WebHelper.SafeDownloadStringAsync(
                    string.Format(ClientServerConstants.CLOUD_API_FORMAT_SUBSCRIPTION_INFO, GetUrlEncodedEmail(), GetUrlEncodedPassword(password)));

                if (str != null)
                {
                    JToken temp = JObject.Parse(str)["SubscriptionInfo"];

                    ret.AutoExtend        = temp.Value<bool>("AutoExtend");
                    ret.Edition           = temp.Value<int>("Edition");
                    ret.PlusCount         = temp.Value<int>("PlusCount");
                    ret.SmsLeft           = temp.Value<int>("SmsLeft");
                    ret.SmsQuota          = temp.Value<int>("SmsQuota");
                    ret.Status            = (SubscriptionStatus)temp.Value<int>("Status");
                    ret.SubscriptionUrl   = temp.Value<string>("SubscriptionUrl");
                    // A SubscriptionUrl not starting with "http" is replaced by a portal URL built
                    // from the email and the supplied password.
                    if (ret.SubscriptionUrl != null && !ret.SubscriptionUrl.StartsWith("http"))
                        ret.SubscriptionUrl = string.Format(ClientServerConstants.CLOUD_PORTAL_FORMAT_SUBSCRIPTION_INFO, GetUrlEncodedEmail(), GetUrlEncodedPassword(password));
                    ret.UserId            = temp.Value<string>("UserId");
                    ret.ValidUntilDate    = temp.Value<DateTime>("ValidUntilDate");
                    // Read last, so if any earlier field throws, RequestResult stays
                    // InvalidUsername even though some fields are already filled.
                    ret.RequestResult     = (CloudResult)temp.Value<int>("Result");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Cloud: Subscription Error - ");
            }

            return ret;
        }

        /// <summary>
        /// Refuses to queue without an email or stored password, so the worker never sends without
        /// credentials. It returns false in that case.
        /// </summary>
        public bool AddLambdaRequest(LambdaRequest request)
        {
            if (string.IsNullOrEmpty(GetUrlEncodedEmail()))
            {
                Logger.LogWarning("Cloud: addLambdaRequest Failed - Invalid e-mail");
                return false;
            }

            if (string.IsNullOrEmpty(_configData.InterfaceSettings.CloudPlainPassword))
            {
                Logger.LogWarning("Cloud: addLambdaRequest Failed - Password Not Set");
                return false;
            }

            _lambdaQueue.Enqueue(request);
            return true;
        }

        /// <summary>
        /// Over the limit, the request is logged and discarded. The URL is d.Url plus the addendum
        /// passed through string.Format with email as {0} and password as {1}, so any braces in
        /// d.Url are read as format items.
        /// </summary>
        private void ServeLambdaRequest(LambdaRequest d)
        {
            string email = GetUrlEncodedEmail();

            if (_lambdaRequestLimiter.CanContinue())
            {
                string postData   = SerializeObject(d.Body);
                string getRequest = string.Format(d.Url + ClientServerConstants.CLOUD_LAMBDA_API_ADDENDUM, email, GetUrlEncodedPassword(_configData.InterfaceSettings.CloudPlainPassword));

                if (WebHelper.SafePostJson(getRequest, postData) == null)
                {
                    Logger.LogWarning("CLM: Send Error");
                }
            }
            else
            {
                Logger.LogWarning("CLM: Send Limit" + _lambdaRequestLimiter.GetLimitsInfo());
            }
        }

        /// <summary>
        /// Only EnableAll and EnableMonitoring count as remote login. EnableBasic needs updates
        /// only when the unavailable alert is on.
        /// </summary>
        private bool IsLoggedInWithRemote() => _configData.InterfaceSettings.CloudState == CloudState.EnableAll || _configData.InterfaceSettings.CloudState == CloudState.EnableMonitoring;
        private bool RequiresUpdate() => IsLoggedInWithRemote() || IsUnavailableAlertEnabled();
        private bool IsUnavailableAlertEnabled() => _configData.InterfaceSettings.CloudAlertSettings.Unavailable && _configData.InterfaceSettings.CloudState != CloudState.Disabled;
        /// <summary>
        /// AlertTime is always sent, but alert channels only when the unavailable alert is enabled.
        /// Mail and SMS use the custom target if chosen, otherwise the SMTP recipient or SMS
        /// number. Returns true when the POST gives a non-null response.
        /// </summary>
        private bool SendConfigNotifications()
        {
            string encodedEmail = GetUrlEncodedEmail();

            if (string.IsNullOrEmpty(encodedEmail))
            {
                Logger.LogWarning("Cloud: Config Upload Aborted - Invalid E-mail Address");
                return false;
            }

            ConfigUpload cu = new ConfigUpload();

            cu.AlertTime = _configData.InterfaceSettings.CloudAlertSettings.AlertTime;

            if (IsUnavailableAlertEnabled())
            {
                if (_configData.InterfaceSettings.CloudAlertSettings.Mail)
                    cu.AlertMail = _configData.InterfaceSettings.CloudAlertSettings.UseCustomMail ? _configData.InterfaceSettings.CloudAlertSettings.CustomMail : _configData.SmtpServerSettings.ToAddress;

                if (_configData.InterfaceSettings.CloudAlertSettings.Sms)
                    cu.AlertSms = _configData.InterfaceSettings.CloudAlertSettings.UseCustomSms ? _configData.InterfaceSettings.CloudAlertSettings.CustomSms : _configData.NotificationSettings.SmsToNumber;

                cu.AlertTelegram = _configData.InterfaceSettings.CloudAlertSettings.Telegram;
            }

            return WebHelper.SafePostJson(
                string.Format(ClientServerConstants.CLOUD_API_FORMAT_UPLOAD_CONFIG, encodedEmail, GetUrlEncodedPassword(_configData.InterfaceSettings.CloudPlainPassword)),
                SerializeObject(cu)) != null;
        }

        private string SerializeObject(object obj) => JsonConvert.SerializeObject(obj, _jsonSerializerSettings);

        #endregion Private Helper Methods

        #region Private Web Helper Methods

        /// <summary>
        /// Sends text as JSON. Null data becomes an empty body. Any exception is logged and
        /// reported as ServiceUnavailable.
        /// </summary>
        private async Task<HttpStatusCode> SendCloudServerMessage(string postUrl, string postData)
        {
            try
            {
                HttpContent content = new StringContent(postData ?? string.Empty, Encoding.UTF8, "application/json");

                var response = await _httpClient.PostAsync(postUrl, content);

                return response.StatusCode;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Cloud->SendCloudServerMessage: Post Failed");
            }

            return HttpStatusCode.ServiceUnavailable;
        }

        /// <summary>
        /// The body is a 4-byte little-endian header holding the LZ4 worst-case bound, not the
        /// compressed length, followed by the LZ4 block. The OrigDataSize header carries the
        /// uncompressed length. For example, a payload compressing to 300 bytes posts 304 bytes.
        /// </summary>
        private async Task<HttpStatusCode> SendCloudServerMessage(string postUrl, byte[] postData)
        {
            try
            {
                // This block zips

                int addedPadding = 4;

                int maxSize = LZ4Codec.MaximumOutputSize(postData.Length);
                var totalBuffer = new byte[maxSize + addedPadding];
                LittleEndianBitConverter.CopyBytes(maxSize, totalBuffer, 0);
                int actualSize = LZ4Codec.Encode(postData, 0, postData.Length, totalBuffer, addedPadding, maxSize);

                // Started after compression, so the elapsed time covers only the POST.
                var sw = new Stopwatch();
                sw.Start();

                HttpContent content = new ByteArrayContent(totalBuffer, 0, actualSize + addedPadding);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Headers.Add("OrigDataSize", postData.Length.ToString());

                var response = await _httpClient.PostAsync(postUrl, content);

                long elapsedMs = sw.ElapsedMilliseconds;

                // Logged only when the blocker lets it through, not on every upload.
                if (_tbLambdaMessage.TryPass())
                {
                    Logger.LogMessage("Sent Size: " + postData.Length + " Compress Size: " + actualSize + " Elapsed MS: " + elapsedMs+ " Zip Took too much time! Use ShuboZip");
                }

                return response.StatusCode;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "Cloud->SendCloudServerMessage: Post Failed");
            }

            return HttpStatusCode.ServiceUnavailable;
        }
        #endregion Private Web Helper Methods

        /// <summary>
        /// Base64 of the registration email, then URL-encoded so '+', '/' and '=' survive in a
        /// query string. An empty result is the signal callers use to abort.
        /// </summary>
        private string GetUrlEncodedEmail()
        {
            if (!string.IsNullOrEmpty(_configData.RegistrationSettings?.Email))
                return HttpUtility.UrlEncode(StringHelper.StringToBase64(_configData.RegistrationSettings.Email));

            return string.Empty;
        }
        /// <summary>
        /// AES-encrypts the given text with SimpleAES, then Base64-encodes and URL-encodes it. This
        /// is used for both the stored password and passwords supplied by callers.
        /// </summary>
        private string GetUrlEncodedPassword(string str) => HttpUtility.UrlEncode(StringHelper.StringToBase64(SimpleAES.Encrypt(str)));
    }
}
