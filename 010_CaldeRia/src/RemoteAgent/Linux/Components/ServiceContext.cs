using System;
using System.IO;
using System.Net;
using System.Runtime.Loader;
using System.Threading;
using CaldeRia.Branding;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Service.Components;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;

namespace CaldeRia.RemoteAgent.Linux.Components
{
    /// <summary>
    /// Linux agent context. It picks the transport from the pairing state, runs MainThread under
    /// DaemonLauncher, and tears everything down once on stop, Ctrl+C or unload.
    /// </summary>
    public class ServiceContext : ServiceContextBase
    {
        DaemonLauncher service;

        private readonly GARVARO.Infrastructure.ShutdownToken shutdownToken = new GARVARO.Infrastructure.ShutdownToken();
        private readonly CaldeRia.Service.Core.Components.IPC.IPCInfoService<CaldeRia.Service.Core.Components.IPC.ServiceInfo> infoService = new CaldeRia.Service.Core.Components.IPC.IPCInfoService<CaldeRia.Service.Core.Components.IPC.ServiceInfo>(RemoteServiceConstants.InfoServicePath);
        private readonly DateTime serviceStartTime = DateTime.UtcNow;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceContext"/> class.
        /// </summary>
        /// <param name="isConsole">if set to <c>true</c> [is console].</param>
        /// <param name="isProcessAdministrator">if set to <c>true</c> [is process administrator].</param>
        public ServiceContext(bool isConsole = false, bool isProcessAdministrator = false) :
            base(isConsole, RemoteServiceConstants.ProfileConfigPath)
        {
            // This is static and must be set before Logger.Init, which receives it.
            IsProcessAdministrator = isProcessAdministrator;

            // This has to run before InitializeProtocols, because Port is read when the transports
            // are created and started.
            LoadConfiguration();

            var logPath = CaldeRia.Service.Platform.Linux.LinuxPlatform.GetSystemLogFolderOrNull();

            if (string.IsNullOrEmpty(logPath))
            {
                logPath = CoreContext.GetLocalDataPath();
            }

            GARVARO.Infrastructure.Logger.Init(logPath, CoreContext.GetBrandedServiceName(), IsProcessAdministrator, true);

            // Ctrl+C, assembly unloading and launcher completion all lead to Shutdown, whose guard
            // turns repeat calls into no-ops.
            System.Console.CancelKeyPress += Console_CancelKeyPress;
            AssemblyLoadContext.Default.Unloading += Default_Unloading;


            // Init communication protocol
            InitializeProtocols(true);

        }

        /// <summary>
        /// Gets a value indicating whether this instance is shutting down.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is shutting down; otherwise, <c>false</c>.
        /// </value>
        public bool IsShuttingDown { get; private set; }

        public static bool IsProcessAdministrator { get; set; }


        public bool ServiceStarted { get; private set; }

        public event EventHandler ServiceRunningChanged;
        public event EventHandler RequestShutdown;


        protected override void InitializeProtocols(bool isStartup)
        {
            // A cloud-paired profile yields WebSocket; otherwise Binary. Any unrecognized value
            // falls through to the protobuf server.
            var defaultProtocol = GetEffectiveProtocolVersion(ProtocolVersion.Binary);
            Logger.LogMessage("Initialize protocols, default protocol is " + defaultProtocol.ToString());

            ProtocolVersion effectiveProtocol = GetEffectiveProtocolVersion(defaultProtocol);
            switch (effectiveProtocol)
            {
                case ProtocolVersion.WebSocket:
                    // With isStartup true the client is only created; StartServiceManager connects
                    // it.
                    InitProtocolWs(isStartup);
                    break;
                case ProtocolVersion.Binary:
                default:
                    InitProtocolProtoBuf();
                    break;
            }
        }

        private void Default_Unloading(AssemblyLoadContext obj)
        {
            Logger.LogMessage("Default_Unloading");
            Shutdown();
        }

        private void Console_CancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            Logger.LogMessage("Console_CancelKeyPress");
            Shutdown();
        }

        public void Run()
        {
            Logger.LogMessage("Starting " + BrandingManager.FullServiceName);

            Thread mainThread = new Thread(MainThread);

            // The first argument is true only when not running as a console.
            service = new DaemonLauncher(IsConsole == false, mainThread);

            service.SetLabel(BrandingManager.FullServiceName);
            service.AddCompleted(service_Shutdown);

            service.RunAndWait(null);



        }

        private void service_Shutdown(object sender, EventArgs e)
        {
            Logger.LogMessage("service_Shutdown");
            Shutdown();

        }

        public void PerformStop()
        {
            Logger.LogMessage("AM_AmsService_ProgramClass_StopHandler");
            service.ReleaseGate();
        }

        public void Shutdown()
        {
            // The flag is set before teardown, so the Shutdown call raised again by the completion
            // callback returns at once.
            if (!IsShuttingDown)
            {
                Logger.LogMessage("Shutdown");
                IsShuttingDown = true;
                ServiceStopping();

                if (IsConsole)
                {
                    // Only in console mode does Shutdown signal the gate itself.
                    service.SignalGate();
                }

            }
        }

        private void StartServiceManager()
        {
            // If shutdown began before the main thread got here, nothing is started.
            if (!IsShuttingDown)
            {
                Logger.LogMessage("Start server on port: " + Port);
                try

                {
                    serviceManager?.Start(IPAddress.Any, Port);


                    // At startup this is the only place the cloud client connects, because
                    // InitProtocolWs skipped it.
                    serviceCloud?.ConnectToServer();

                    var infoServiceTask = infoService?.StartService(GetServiceInfo);

                    // Fix rights to info dir
                    if (PlatformHelper.IsLinux())
                    {
                        // 1023 = octal 1777: shared directory with sticky bit, entries can only be removed or renamed by their owner
                        var code = CaldeRia.Service.Platform.Linux.Chmod.TrySet(Path.GetFullPath(RemoteServiceConstants.InfoServicePath), 1023);

                        // A chmod failure is only logged; startup continues.
                        if (code != 0)
                        {
                            Logger.LogError("Failed setting directory permissions");
                        }
                    }


                    // This is reached only if every step above succeeded. After a failure,
                    // GetServiceInfo keeps reporting "Starting".
                    ServiceStarted = true;
                }
                catch (Exception ex)
                {
                    Logger.LogError("Failed to start service at port " + Port + ". The command line parameters or the appsettings.xml was not readable.");
                    Logger.LogException(ex, true);
                }

                // This is raised on success and on failure, so listeners must read ServiceStarted.
                ServiceRunningChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A throw from any step skips the steps after it and is discarded.
        /// </summary>
        private void StopServiceManager()
        {
            try
            {

                Logger.LogMessage("StopServiceManager");

                // will call miners to cleanup
                Singleton<CoreContext>.Instance.Shutdown();

                // close ports
                serviceManager?.Stop();

                // Will client web sockets and close
                serviceCloud?.Close();

                // Stop info service
                infoService?.CloseService();

            }
            catch (Exception)
            {
                // Nothing to do
            }
        }

        private void ServiceStopping()
        {


            // The token is set first so work watching it stops before its resources are torn down.
            shutdownToken.SetShutDown();

            Logger.LogMessage("ServiceStopping");
            StopServiceManager();

            Logger.LogMessage("ServiceStopped");
            // The logger is closed last; later log calls come after Close.
            Logger.Close();


        }

        private void MainThread()
        {
            // Service mode is prepared on the launcher's thread before any transport starts.
            Singleton<CoreContext>.Instance.PrepareServiceMode(shutdownToken, new CaldeRia.Service.Platform.Linux.LinuxPlatform());
            Singleton<CoreContext>.Instance.RequestShutdown += Instance_RequestShutdown;
            StartServiceManager();
        }

        private void Instance_RequestShutdown(object sender, EventArgs e)
        {
            Logger.LogMessage("RequestShutdown");
            // A subscriber to RequestShutdown takes over the stop; without one the gate is
            // released directly.
            if (RequestShutdown != null)
            {
                RequestShutdown(sender, e);
            }
            else
            {
                PerformStop();
            }
        }

        /// <summary>
        /// This callback feeds the info service. If both transports exist, the local server's
        /// details take precedence.
        /// </summary>
        public CaldeRia.Service.Core.Components.IPC.ServiceInfo GetServiceInfo()
        {

            var ipcInfo = new CaldeRia.Service.Core.Components.IPC.ServiceInfo()
            {
                State = ServiceStarted ? "Running" : "Starting",
                StateDateTime = serviceStartTime,
                MinerCount = Singleton<CoreContext>.Instance.MinerController.GetAllMiners().Count,
            };

            if (serviceManager != null)
            {
                ipcInfo.Protocol = ProtocolVersion.Binary.ToString();
                ipcInfo.Port = Port;
                // One or more open channels counts as remote connected.
                ipcInfo.RemoteState = serviceManager.ChannelCount > 0 ? "RemoteConnected" : "Listening";
                ipcInfo.RemoteDateTime = serviceManager.GetLastChangeUtc();
                ipcInfo.RemoteEndPoint = serviceManager.GetRemoteEndPoint();

            }
            else if (serviceCloud != null)
            {
                ipcInfo.Protocol = ProtocolVersion.WebSocket.ToString();

                ipcInfo.RemoteState = serviceCloud.IsConnected ?
                    "RemoteConnected" : "Listening";
                ipcInfo.RemoteDateTime = serviceCloud.GetLastConnectedUtc();
                // This reports the configured proxy URL, not the address actually in use.
                ipcInfo.RemoteEndPoint = MinerProxyConstants.GetWsUrl(CommandLine.Proxy);
            }



            return ipcInfo;
        }


    }
}
