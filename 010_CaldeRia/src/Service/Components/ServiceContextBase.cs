using CaldeRia.Branding;
using CaldeRia.Infrastructure.Cloud;
using CaldeRia.Infrastructure.Cloud.Client;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.ProtoBuffer;
using CaldeRia.Service.Core.Components;
using BriraRex.IntelliCom.Serialize;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.IO;
using System.Net;
using ProfileConfig = CaldeRia.Infrastructure.Cloud.AgentConfig.ProfileConfig;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// This base class handles branding, configuration, transport creation and switching transports
    /// when the cloud pairing changes.
    /// </summary>
    public abstract class ServiceContextBase
    {
        protected ServiceConfig serviceConfig;


        protected ServiceChannelHandler serviceManager;
        protected MinerServiceClient serviceCloud;

        private string lastCloudToken;
        private string lastCloudId;

        #region Constructor

        public ServiceContextBase(bool isConsole, string profileConfigPath)
        {
            IsConsole = isConsole;
            // IsConsole is static and shared with CoreContext, so it is process-wide.
            CoreContext.IsConsole = IsConsole;

            // Branding is set up before any log line that uses BrandingManager names.
            if (string.IsNullOrEmpty(CommandLine.Instance))
            {
                BrandingManager.Init();
            }
            else
            {
                BrandingManager.InitCustomName(CommandLine.Instance);
            }

            AMSConfig.Init(false);
            ProfileConfig.Init(profileConfigPath);
            // The baseline is stored so ProfileConfig_Changed reacts only to a real change of id
            // or token.
            lastCloudId = ProfileConfig.Data.CloudId;
            lastCloudToken = ProfileConfig.Data.CloudToken;

            ProfileConfig.Changed += ProfileConfig_Changed;

            Logger.LogMessage("Starting " + BrandingManager.FullServiceName + " " + AssemblyHelper.GetVersionString());
            Logger.LogMessage("IsCustom " + BrandingManager.IsCustom + " brand: " + BrandingManager.ShortAppName);

            Logger.LogMessage("Time: " + DateTime.UtcNow.ToString());

            if (PlatformHelper.IsWindows())
            {
                Logger.LogMessage("MSI: " + BrandingManager.RemoteServiceMsiSetup);
            }



            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomainUnhandledException);

            try
            {
                // Using |= adds these TLS versions to those already enabled. A failure is logged
                // and is not fatal.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true);
            }
        }

        protected static bool IsConsole { get; set; }

        #endregion

        public int Port { get; private set; }

        public bool HideAgentIcon { get; private set; }

        protected void LoadConfiguration()
        {
            Logger.LogMessage("Executing from location: " + IOHelper.GetApplicationPathWithoutFilename());

            serviceConfig = XmlHelper.DeserializeFromFile<ServiceConfig>(Path.Combine(IOHelper.GetApplicationPathWithoutFilename(), "appsettings.xml"));


            // The port comes from the config file if one exists, and a positive command-line port
            // wins over it. With no config file and no port argument, it is 9630. With a config
            // Port of 0 and no argument, it is 0.
            Port = CommonConstants.Service.DefaultPort;


            if (serviceConfig != null)
            {
                Port = serviceConfig.Port;
                AMSConfig.ServicePassword = serviceConfig.Password;
                Logger.SetLogLevel(serviceConfig.LogLevel);

                HideAgentIcon = serviceConfig.Hide;
            }
            else
            {
                // Without a config file, the log level is Warning and the password is left
                // unchanged.
                Logger.SetLogLevel(LogLevel.Warning);
            }


            // Override from commmand line if it exists

            if (CommandLine.Port > 0)
            {
                Port = CommandLine.Port;
            }

        }


        protected ProtocolVersion GetEffectiveProtocolVersion(ProtocolVersion defaultProtocolVersion)
        {
            // Being paired forces WebSocket, whatever default is passed.
            ProtocolVersion returnVersion = ProfileConfig.Data.IsCloudConnected() ? ProtocolVersion.WebSocket : defaultProtocolVersion;
            return returnVersion;
        }



        private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.LogException(e.ExceptionObject as Exception, true);
        }

        protected void InitProtocolProtoBuf()
        {
            // The server is created only once. Later calls keep the existing instance and do not
            // set the type model again.
            if (serviceManager == null)
            {
                Logger.LogMessage("Create service manager at port:" + Port);

                // Set TypeModel to the ServerPlatformAPI to enable Protobuf communication
                ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());

                serviceManager = new ServiceChannelHandler();
            }

        }


        /// <summary>
        /// Inits the web sockets and create the service manager. Used in startup and when recently paired
        /// </summary>
        /// <param name="isStartup">if set to <c>true</c> [is startup].</param>
        protected void InitProtocolWs(bool isStartup)
        {
            // cleanup last one
            CleanupProtocolWs();

            string remoteEndPoint = MinerProxyConstants.GetWsUrl(CommandLine.Proxy);



            Logger.LogMessage("Starting web client for " + remoteEndPoint + " cloudId: " + ProfileConfig.Data.CloudId);

            // Set TypeModel to the ServerPlatformAPI to enable Protobuf communication
            ProtoBufferSerializer.SetRuntimeTypeModel(ProtoBufInit.GetTypeModel());

            // The cloud transport sets CoreContext.MinQueryInterval to 10.
            Singleton<CoreContext>.Instance.MinQueryInterval = 10;

            serviceCloud = new MinerServiceClient(
                remoteEndPoint,
                ProfileConfig.Data.PlainCloudToken,
                ProfileConfig.Data.CloudId);

            // After re-pairing, StartServiceManager does not run again, so the client connects
            // here.
            if (!isStartup)
            {
                // start does it on startup
                serviceCloud.ConnectToServer();
            }

        }

        /// <summary>
        /// Returns true only if a client existed and was disposed.
        /// </summary>
        protected bool CleanupProtocolWs()
        {
            bool returnCleanUp = false;

            if (serviceCloud != null)
            {
                Logger.LogMessage("Disposing web client");

                serviceCloud.Dispose();
                serviceCloud = null;

                returnCleanUp = true;

            }

            return returnCleanUp;

        }

        protected abstract void InitializeProtocols(bool isStartup);

        private void ProfileConfig_Changed(object sender, EventArgs e)
        {
            // The comparison uses the stored baseline, which is replaced right after.
            var needPairingCheck =
                lastCloudId != ProfileConfig.Data.CloudId ||
                lastCloudToken != ProfileConfig.Data.CloudToken;

            lastCloudId = ProfileConfig.Data.CloudId;
            lastCloudToken = ProfileConfig.Data.CloudToken;


            if (needPairingCheck)
            {
                Logger.LogMessage("Reisolate protocol. Cloud setting: " + ProfileConfig.Data.IsCloudConnected().ToString());
                // The transport is re-created on whichever thread raises Changed.
                InitializeProtocols(false);
            }

        }

    }
}
