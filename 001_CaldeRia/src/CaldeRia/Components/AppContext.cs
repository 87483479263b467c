using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.Application.Localization;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.Application.SettingsProvider;
using CaldeRia.App.Shared.Pools;
using CaldeRia.App.Shared.StatusProcessing;
using CaldeRia.App.Shared.Pools.PoolRepo;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.Cloud;
using CaldeRia.App.Shared.ClientServer;
using CaldeRia.App.Shared.ClientServer.Client;
using CaldeRia.App.Shared.ClientServer.Server;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Coins;
using CaldeRia.App.Shared.Coins.CoinStatServices;
using CaldeRia.App.Shared.Coins.Balance.ExchangeBalances;
using CaldeRia.App.Shared.Coins.Balance.WalletBalances;
using CaldeRia.App.Shared.Pools.PoolBalances;
using CaldeRia.Infrastructure.Mining.PoolBalances.Adapters;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using System.Collections.Generic;
using System.Threading;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.App.Shared.Intelligence.History;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.MiningUi;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.ResourceAccess.Data.Statistics;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Services;
using IAlgorithmCM = CaldeRia.Infrastructure.Entities.IAlgorithmCM;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components.Intelligence.RuleAction;
using CaldeRia.Components.Intelligence.RuleTrigger;
using CaldeRia.Branding;
using CaldeRia.CheckRegService;
using CaldeRia.Components.InterfaceProviders;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Nancy.Hosting.Self;
using CaldeRia.App.Shared.Intelligence.Scripting;
using CaldeRia.App.Shared.Intelligence.Scripting.Providers;
using CaldeRia.ScriptInterface;
using CaldeRia.App.Shared.NetworkScan;
using CaldeRia.Infrastructure.Components.NetworkScan;
using CaldeRia.App.Shared.SystemOverview;
using CaldeRia.GUI.Dialogs;
using GARVARO.Infrastructure.ReleaseManagement;

namespace CaldeRia.Components
{
    /// <summary>
    /// The running desktop program: it loads the configuration, registers the services in the
    /// ObjectContainer, starts the managers and answers for the program as a whole (start time,
    /// saving, the UI thread, exit).
    /// </summary>
    public partial class AppContext : IApplContext, IUiLink
    {
        /// <summary> Seconds after the start in which the rules give miners time to connect. </summary>
        private const int RecentlyStartedSeconds = 90;

        private static AppContext current;

        private readonly DateTime startedUtc = DateTime.UtcNow;
        private readonly ShutdownToken shutdownToken = new ShutdownToken();
        private bool exited;
        private NancyHost webHost;
        private DistributedService distributedService;

        /// <summary> The rule triggers and actions of this program stored in the rules of the config. </summary>
        private static readonly Type[] ConfigTypes = { typeof(IdleTrigger), typeof(MinerInterfaceConnectedTrigger), typeof(OnNotificationOperationTrigger),
            typeof(SshCommandAction), typeof(TelegramAction), typeof(WebhookAction) };
        private EventHandler configChanged;

        public event EventHandler SettingsChanged;

        public event EventHandler SettingsAfterChanged;

        public static AppContext Instance => current;

        public static AppContext Current => current;

        /// <summary> The miners with their status, for the profit switching. </summary>
        public List<CaldeRia.Infrastructure.Contracts.Miner.MinerBase> MinerList => ObjectContainer.Get<IMinerCollection>().GetAllMiners();

        public IProfitProfileCM ProfitProfileList => ObjectContainer.Get<IProfitProfileCM>();

        public CloudMessageService CaldeRiaCloudService { get; } = new CloudMessageService();

        /// <summary> The main window; calls for the UI thread go through it once it exists. </summary>
        public Form MainForm { get; set; }

        private AppContext()
        {
        }

        /// <summary>
        /// Loads ConfigData.xml from the storage folder (a missing or unreadable file gives the
        /// default settings), adds the default entries and registers the services.
        /// </summary>
        public static AppContext Start(IStorageManager storage)
        {
            var context = new AppContext();
            current = context;
            ObjectContainer.AddSingleton(storage);
            context.InitLogger(null);
            ProductHelper.Init(BrandingManager.Apply, BrandingManager.MsiSetup);
            Logger.LogInfo("Starting " + Application.ProductName + " " + Application.ProductVersion);

            PersistentConfig<ConfigData>.FullFilename = Path.Combine(storage.GetStoragePath(), Constants.ConfigFilename);
            PersistentConfig<ConfigData>.SetExtraTypes(ConfigTypes);
            PersistentConfig<ConfigData>.InitConfig();
            PersistentConfig<ConfigData>.Data.EnsureDefaultEntries();
            Logger.SetLogLevel(PersistentConfig<ConfigData>.Data.LogLevel);
            PersistentConfig<ConfigGlobal>.FullFilename = Path.Combine(storage.GetStoragePath(), Constants.ConfigGlobalFilename);
            PersistentConfig<ConfigGlobal>.InitConfig();
            // The language of the texts: the /language= switch, else the one the settings hold.
            string language = Array.Find(Environment.GetCommandLineArgs(), a => a.StartsWith(Constants.CommandArgs.Language))?.Substring(Constants.CommandArgs.Language.Length);
            ObjectContainer.AddSingleton<ILocalizationManager>(new LocalizationManager()).Initialize(language ?? PersistentConfig<ConfigData>.Data.Language);

            if (context.IsClient())
            {
                // A client shows the GUI settings of the profile of the server it last used.
                string server = PersistentConfig<ConfigGlobal>.Data.LastServer ?? string.Empty;
                AMClient.Init(AMClient.GetAllConfig().Find(c => c.ConfigClient.ServerName == server)
                    ?? new ConfigClientPath(server, new ConfigClient { ServerName = server }));
                // The link to the server ("host:port"); signing in and reading its configuration follow.
                var client = new IntelliComDistributedClient(ConfigTypes);
                ObjectContainer.AddSingleton<IDistributedClient>(client);
                if (server.Length > 0)
                    client.Connect(server).Wait();
            }

            ObjectContainer.AddSingleton(PersistentConfig<ConfigData>.Data);
            ObjectContainer.AddSingleton<IApplContext, IUiLink>(context);
            ObjectContainer.AddSingleton<IShutdownToken>(context.shutdownToken);

            context.configChanged = (s, e) => context.SaveConfig();
            PersistentConfig<ConfigData>.Changed += context.configChanged;
            RegisterServices();
            if (context.IsClient())
                ObjectContainer.AddSingleton<ICoinServicesCS>(new ClientCoinServicesCS((IntelliComDistributedClient)ObjectContainer.Get<IDistributedClient>()));
            // The loaded miners reach their hosts and pools by id, so a command for a miner goes to the agent that runs it.
            ObjectContainer.Get<IMinerCollection>().GetAllMiners().ForEach(m => m.UpdateLinkedObjects());
            ObjectContainer.AddSingleton<INotificationManager>(new NotificationManager());
            ObjectContainer.AddSingleton<App.Shared.Intelligence.Notifications.INotificationChannelManager>(new NotificationChannelManager());
            return context;
        }

        /// <summary>
        /// A client signs in to its server through the sign-in dialog, before the main window, which then shows
        /// the server's configuration; false when the user cancels.
        /// </summary>
        public bool SignIn()
        {
            if (!IsClient())
                return true;
            using (var dialog = new SignInDialog(ObjectContainer.Get<IDistributedClient>()))
                return dialog.ShowDialog() == DialogResult.OK;
        }

        /// <summary> The collection managers over the lists of the configuration, and the services built on them. </summary>
        private static void RegisterServices()
        {
            ObjectContainer.AddSingleton<IHostCM>(new HostCollectionManager());
            var externalMiners = ObjectContainer.AddSingleton<IExternalMinerCM>(new ExternalMinerCollectionManager());
            externalMiners.Init();
            ObjectContainer.AddSingleton<IExternalTemplateCM>(new ExternalTemplateCollectionManager());
            ObjectContainer.AddSingleton<IGroupPoolCM>(new GroupPoolCollectionManager());
            ObjectContainer.AddSingleton<IClockingProfileCM>(new ClockingProfileCollectionManager());
            ObjectContainer.AddSingleton<IClockingGroupCM>(new ClockingGroupCollectionManager());
            ObjectContainer.AddSingleton<ICurtailRuleCM>(new CurtailRuleCollectionManager());
            ObjectContainer.AddSingleton<IDisplayProfileCM>(new DisplayProfileCollectionManager());
            ObjectContainer.AddSingleton<IProfitGroupCM>(new ProfitGroupCollectionManager());
            ObjectContainer.AddSingleton<IProfitProfileCM>(new ProfitProfileCollectionManager());
            ObjectContainer.AddSingleton<IRuleGroupCM>(new RuleGroupCollectionManager());
            ObjectContainer.AddSingleton<IPredefinedRuleCM>(new PredefinedRuleCollectionManager());
            ObjectContainer.AddSingleton<IUserGroupCM>(new UserGroupManager());
            ObjectContainer.AddSingleton<IManagedMinerCM>(new ManagedMinerCollectionManager()).Init();
            ObjectContainer.AddSingleton<IManagedTemplateCM>(new ManagedTemplateCollectionManager());
            ObjectContainer.AddSingleton<IMinerGroupCM>(new MinerGroupCollectionManager());
            ObjectContainer.AddSingleton<ISinglePoolCM>(new SinglePoolCollectionManager());
            ObjectContainer.AddSingleton<IAutoPoolManager>(new AutoPoolManager());
            ObjectContainer.AddSingleton<ITagCM>(new TagCollectionManager());
            ObjectContainer.AddSingleton<IAuditManager, IAuditCS>(new AuditManager(ObjectContainer.Get<IStorageManager>().GetLocalDataPath()));
            ObjectContainer.AddSingleton<ITagManager>(new TagManager());
            ObjectContainer.AddSingleton<IUserAccountCM>(new UserAccountCollectionManager());
            ObjectContainer.AddSingleton<IUserCoinCM>(new UserCoinCollectionManager());
            ObjectContainer.AddSingleton<IUserRuleCM>(new UserRuleCollectionManager());
            // Records the enabled rules as a checkpoint each time the settings change them.
            ObjectContainer.AddSingleton(new RuleStateManager());
            ObjectContainer.AddSingleton<IWalletCM>(new WalletCollectionManager());
            ObjectContainer.AddSingleton<IPoolBalanceCM>(new PoolBalanceCollectionManager());
            ObjectContainer.AddSingleton<IExchangeBalanceCM>(new ExchangeBalanceCollectionManager());
            ObjectContainer.AddSingleton<IPredefinedPoolServiceCM>(new PredefinedPoolServiceCollectionManager());
            ObjectContainer.AddSingleton<IMinerCollection>(new MinerCollection());
            ObjectContainer.AddSingleton<IAlgorithmCM>(new AlgorithmCollectionManager());
            ObjectContainer.AddSingleton<IMinerGroupManager>(new MinerGroupManager());
            ObjectContainer.AddSingleton<ISecurityManager>(new SecurityManager());
            ObjectContainer.AddSingleton<IBatchReporter>(new BatchReporter());
            ObjectContainer.AddSingleton<ISystemOverviewManager>(new SystemOverviewManager());
            ObjectContainer.AddSingleton<ISoftwareModelManager>(new SoftwareModelManager(ObjectContainer.Get<IStorageManager>().GetStoragePath()));
            ObjectContainer.AddSingleton<IAlgorithmManager>(new AlgorithmManager());
            ObjectContainer.AddSingleton(new CoinAdjustments());
            ObjectContainer.AddSingleton<IExchangeCM>(new ExchangeCollectionManager());
            ObjectContainer.AddSingleton<ICoinSettingsProvider>(new CoinSettingsProvider());
            ObjectContainer.AddSingleton<ICoinStore>(new CoinStore());
            // The online profitability services; a pool of a service's type gets its revenue from that service, else from its coin's figures.
            ObjectContainer.AddSingleton<App.Shared.OnlineServices.IOnlineServiceManager>(new App.Shared.OnlineServices.OnlineServiceManager());
            ObjectContainer.AddSingleton<IOnlineServiceSource>(new OnlineServiceSource(App.Shared.OnlineServices.OnlineServiceManager.CreateServices(ObjectContainer.Get<ICoinStore>())));
            ObjectContainer.AddSingleton<ICoinCalculator>(new CoinCalculator());
            ObjectContainer.AddSingleton<ICoinStatSource>(new CoinStatSource());
            ObjectContainer.AddSingleton<ICoinServicesManager>(new CoinServicesManager());
            ObjectContainer.AddSingleton<IExchangeBalanceManager>(new ExchangeBalanceManager());
            // The pool balances read by the built-in adapters and this program's own, and the wallets' from block explorers.
            ObjectContainer.AddSingleton<IPoolBalanceManager, IPoolBalanceCS>(new PoolBalanceManager(new PoolBalanceAdapterBase[] { new BalanceFetcher() }));
            ObjectContainer.AddSingleton<IWalletBalanceManager, IWalletBalanceCS>(new WalletBalanceManager());
            ObjectContainer.AddSingleton<IStatisticsStore>(new StatisticsStore(ObjectContainer.Get<IStorageManager>().GetLocalDataPath()));
            ObjectContainer.AddSingleton<IHistoryManager, IHistoryCS>(new HistoryManager());
            ObjectContainer.AddSingleton<IHashrateTrend>(new HashrateTrend());
            ObjectContainer.AddSingleton<IProfitCalculator>(new ProfitCalculator());
            ObjectContainer.AddSingleton<IAppSoftwareDefinitionManager>(new AppSoftwareDefinitionManager());
            ObjectContainer.AddSingleton<IMinerStatusProcessing>(new MinerStatusProcessing());
            ObjectContainer.AddSingleton<IServiceAdapterEvents>(new ServiceAdapterEvents());
            ObjectContainer.AddSingleton<App.Shared.ProfitSwitching.IProfitProfileManager>(new App.Shared.ProfitSwitching.ProfitProfileManager());
            var minerServiceFacade = new MinerServiceFacade();
            ObjectContainer.AddSingleton<IMinerServiceFacade>(minerServiceFacade);
            ObjectContainer.AddSingleton<IBatchCS>(new BatchCS(minerServiceFacade));
            ObjectContainer.AddSingleton<IMinerCS>(new MinerCS(minerServiceFacade, ObjectContainer.AddSingleton<ISystemServiceFacade, IIntegratedServiceFacade>(new SystemServiceFacade(minerServiceFacade))));
            ObjectContainer.AddSingleton<IHostCS>(new HostCS(minerServiceFacade, ObjectContainer.Get<ISystemServiceFacade>()));
            ObjectContainer.AddSingleton<IMinerCmdFacadeFactory>(new MinerCmdFacadeFactory());
            // The debug report of a miner: the answers of its engine's API report commands.
            ObjectContainer.AddSingleton<IApiReportFactory>(new ReportExporterFactory());
            ObjectContainer.AddSingleton<IScriptManagerFactory>(new ScriptManagerFactory(new ContextProviderImpl()));
            // The user's own progress-field lines of the miner views.
            ObjectContainer.AddSingleton<App.Shared.Intelligence.ProgressField.IProgressFieldManager>(new App.Shared.Intelligence.ProgressField.ProgressFieldManager());
            // The host test of the managed network scan.
            ObjectContainer.AddSingleton<IRemoteHostTester>(new RemoteHostTester());
            // Where the hosts' network scan results go.
            ObjectContainer.AddSingleton<INetworkScanReporter>(new NetworkScanReporter());
            ObjectContainer.AddSingleton(new UpdateLicenseManager(CheckRegClient.Check));
            ObjectContainer.AddSingleton<IRegistrationManager>(new RegistrationManager());
            ObjectContainer.AddSingleton<IActiveSettingsProvider>(new ActiveSettings(PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings));
            ObjectContainer.AddSingleton<IPoolSetupManager>(new PoolSetupManager());
            // The program's releases and the software definitions the downloaded overview names.
            ObjectContainer.AddSingleton<IUpdateManager>(new UpdateManager());
            ObjectContainer.AddSingleton<ISoftwareDefinitionUpdate>(new SoftwareDefinitionUpdate());
        }

        /// <summary> Sets going the managers that run on their own. </summary>
        public void StartManagers()
        {
            CsScriptInit.SetupTempPath();
            // The stored licence is checked first: it sets the edition's miner limit the licence manager enforces.
            ObjectContainer.Get<IRegistrationManager>().RevalidateLicense();
            ObjectContainer.AddSingleton<ILicenseManager>(new LicenseManager());
            ObjectContainer.Get<IHistoryManager>().Run();
            ObjectContainer.Get<ICoinServicesManager>().Run();
            ObjectContainer.Get<IPoolBalanceManager>().Run();
            ObjectContainer.Get<IWalletBalanceManager>().Run();
            var updates = ObjectContainer.Get<IUpdateManager>();
            updates.CheckedRelease += (s, e) =>
            {
                if (updates.HasRelease && updates.Check(out ReleaseData release))
                    SafeBeginInvoke(() => ConfirmUpdate(release));
            };
            new Thread(() =>
            {
                // The downloaded overview, the exchange balances and the hashrate trend, each when its interval is due.
                while (!shutdownToken.IsShuttingDown)
                {
                    ObjectContainer.Get<ISystemOverviewManager>().PossibleRun();
                    ObjectContainer.Get<IExchangeBalanceManager>().PossibleRun();
                    // The hashrates the hashrate trend rules compare, while such a rule is enabled.
                    ObjectContainer.Get<IHashrateTrend>().PossibleRun();
                    // Once the main window is up, so the dialog opens on its thread.
                    if (PersistentConfig<ConfigData>.Data.CheckUpdates && (MainForm == null || MainForm.IsHandleCreated))
                        updates.PossibleRun();
                    shutdownToken.SleepSecondsObserveShutdown(1);
                }
            }) { IsBackground = true, Name = "Overview and balances" }.Start();
            ObjectContainer.AddSingleton<IRuleManager>(new RuleManager()).Run();
            ObjectContainer.AddSingleton<IRuleCS>(new RuleCS(ObjectContainer.Get<IRuleManager>()));
            speedHistory.Start(shutdownToken);
            // The host of each miner, while its service is not running, gets the settings of its miners, at once and then
            // every 30 seconds, so it runs and watches them and sends their statuses (again after it restarts); after the
            // settings were saved, every host gets them on the next round.
            bool settingsSaved = false;
            SettingsChanged += (s, e) => settingsSaved = true;
            if (!IsClient())
                new Thread(() =>
                {
                    while (!shutdownToken.IsShuttingDown)
                    {
                        bool resend = settingsSaved;
                        settingsSaved = false;
                        try
                        {
                            foreach (var host in System.Linq.Enumerable.Distinct(ObjectContainer.Get<IMinerCollection>().GetAllMiners().ConvertAll(MinerServiceFacade.GetHost)))
                                if (resend || host.ServiceStatus?.State != Infrastructure.Contracts.System.ServiceState.Running)
                                    ObjectContainer.Get<IMinerServiceFacade>().UpdateSettingsAsync(host, PersistentConfig<ConfigData>.Data.MinerSettings).Wait();
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex, true, "Hosts");
                        }
                        shutdownToken.SleepSecondsObserveShutdown(30);
                    }
                }) { IsBackground = true, Name = "Hosts" }.Start();
            // The cloud service's address: the /proxy= switch, else the one set before the start.
            string cloudUrl = Array.Find(Environment.GetCommandLineArgs(), a => a.StartsWith(Constants.CommandArgs.Proxy))?.Substring(Constants.CommandArgs.Proxy.Length);
            ObjectContainer.AddSingleton<ICloudManager, ICloudCS>(new CloudManager(cloudUrl)).Run();
            // Cloud connect: the account's hosts and miners registered in the cloud, kept in step once signed in.
            var cloudConnect = new App.Shared.Cloud.CloudConnect.CloudChannelProvider();
            ObjectContainer.AddSingleton<App.Shared.Services.IMultiChannelProvider>(cloudConnect);
            ObjectContainer.AddSingleton<App.Shared.Cloud.CloudConnect.ICloudMinerManager>(new App.Shared.Cloud.CloudConnect.CloudMinerManager());
            System.Threading.Tasks.Task.Run(cloudConnect.Connect);
            ObjectContainer.AddSingleton<App.Shared.ProfitSwitching.IProfitSwitchingManager>(new ProfitSwitching.ProfitSwitchingManager()).Run();
            if (PersistentConfig<ConfigData>.Data.InterfaceSettings.WebServerEnabled)
                StartWebServer();
            if (IsServer())
            {
                // Clients connect on the /serverport= switch's port, else the default one.
                string port = Array.Find(Environment.GetCommandLineArgs(), a => a.StartsWith(DistributedService.PortSwitch))?.Substring(DistributedService.PortSwitch.Length);
                distributedService = new DistributedService(ConfigTypes);
                ObjectContainer.AddSingleton<IDistributedService>(distributedService);
                distributedService.Start(IPAddress.Any, port != null ? int.Parse(port) : DistributedService.DefaultPort);
            }
        }

        /// <summary>
        /// Shows the newer release; once the dialog has downloaded its setup file the launcher takes over
        /// and the program ends.
        /// </summary>
        private void ConfirmUpdate(ReleaseData release)
        {
            using (var dialog = new ConfirmUpdateDialog(release))
            {
                dialog.ShowDialog(MainForm);
                if (!dialog.GetDownloadSucceeded())
                    return;
            }
            ObjectContainer.Get<IUpdateManager>().PrepareRestart();
            Exit();
        }

        /// <summary> The web interface and its API on the port of the interface settings. </summary>
        private void StartWebServer()
        {
            var settings = PersistentConfig<ConfigData>.Data.InterfaceSettings;
            var uri = new Uri((settings.WebServerSsl ? "https" : "http") + "://localhost:" + settings.WebServerPort + "/");
            try
            {
                webHost = new NancyHost(new WebModuleBootstrapper(), new HostConfiguration { UrlReservations = new UrlReservations { CreateAutomatically = false } }, uri);
                webHost.Start();
                Logger.LogInfo("Web server listening on port " + settings.WebServerPort);
            }
            catch (Exception ex)
            {
                webHost = null;
                Logger.LogException(ex, true, "StartWebServer " + uri);
            }
        }

        public bool InitLogger(string subFolder)
        {
            string folder = ObjectContainer.Get<IStorageManager>().GetLocalDataPath();
            if (!string.IsNullOrEmpty(subFolder))
                folder = Path.Combine(folder, subFolder);
            Logger.Init(folder, "CaldeRia");
            return true;
        }

        public bool RecentlyStarted()
        {
            return SecondsSinceStart() < RecentlyStartedSeconds;
        }

        public int SecondsSinceStart()
        {
            return (int)(DateTime.UtcNow - startedUtc).TotalSeconds;
        }

        public void SaveForceUiThread()
        {
            if (MainForm != null && MainForm.InvokeRequired)
                MainForm.Invoke((Action)SaveConfig);
            else
                SaveConfig();
        }

        public void TriggerChangeHint()
        {
            PersistentConfig<ConfigData>.TriggerChangeHint();
        }

        /// <summary> Writes ConfigData.xml and tells the listeners the settings changed. </summary>
        public void SaveConfig()
        {
            PersistentConfig<ConfigData>.SaveConfig(false);
            SettingsChanged?.Invoke(this, EventArgs.Empty);
            SettingsAfterChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary> Writes the client profile with the GUI settings shown now. </summary>
        public void SaveClientConfig()
        {
            AMClient.Data?.UpdateConfigClient(PersistentConfig<ConfigData>.Data);
            AMClient.Save();
        }

        public bool IsStatisticsPerformanceMode()
        {
            return GetMinerCount() >= Constants.Performance.HighStatisticsPerformanceModeThreshold;
        }

        public bool IsHighPerformanceMode()
        {
            return GetMinerCount() >= Constants.Performance.HighPerformanceModeThreshold;
        }

        private static int GetMinerCount()
        {
            var settings = PersistentConfig<ConfigData>.Data.MinerSettings;
            return settings.ExternalMinerList.Count + settings.ManagedMinerList.Count;
        }

        public bool InvokeRequired => MainForm != null && MainForm.InvokeRequired;

        /// <summary> Runs the action on the UI thread and waits for it. </summary>
        public void SafeInvoke(Action action)
        {
            if (InvokeRequired)
                MainForm.Invoke(action);
            else
                action();
        }

        public bool ShowQuestion(string text, bool warning)
        {
            return MessageBox.Show(MainForm, text, Application.ProductName, MessageBoxButtons.YesNo, warning ? MessageBoxIcon.Warning : MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public void SafeBeginInvoke(Action method)
        {
            if (MainForm != null && MainForm.IsHandleCreated)
                MainForm.BeginInvoke(method);
            else
                method();
        }

        /// <summary> Closes the main window, stops the threads that watch the shutdown and saves the settings. </summary>
        public void Exit(bool isWindowsShutdown = false)
        {
            if (exited)
                return;
            exited = true;
            Logger.LogInfo("Exit" + (isWindowsShutdown ? " on system shutdown" : string.Empty));
            if (MainForm != null && !MainForm.IsDisposed && MainForm.Visible)
                MainForm.Close();
            shutdownToken.SetShutDown();
            webHost?.Stop();
            distributedService?.Stop();
            PersistentConfig<ConfigData>.Changed -= configChanged;
            SaveConfig();
            if (IsClient())
                SaveClientConfig();
            PersistentConfig<ConfigGlobal>.SaveConfig(false);
        }

        public bool IsClient()
        {
            return PersistentConfig<ConfigGlobal>.Data.ApplicationMode == ApplicationMode.Client;
        }

        public bool IsServer()
        {
            return PersistentConfig<ConfigGlobal>.Data.ApplicationMode == ApplicationMode.Server;
        }
    }
}
