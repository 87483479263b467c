using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GARVARO.Infrastructure;

namespace GARVARO.Launcher
{
    static class Program
    {
        private static ShutdownToken _shutdownToken;
        public static ProgressForm mainForm;

        public static ShutdownToken GetShutdownToken()
        {
            return _shutdownToken;
        }

        public static void SetShutdownToken(ShutdownToken token)
        {
            _shutdownToken = token;
        }

        /// <summary>
        /// The arguments required. 
        /// Args[0] - Current aplication ProcessID
        /// Args[1] - Current application FullName
        /// Args[2] - Upgrade package FullName
        /// - OPTIONAL -
        /// Args[3] - Is windows service / or Given string / or the current-service flag
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SetShutdownToken( new ShutdownToken() );
            GetShutdownToken().OnShutdown += OnShutdown;

            // Logging must be set up before anything logs. Any fourth argument moves the logs from
            // the per-user folder to the all-users data folder.
            Logger.Init(GetLogFolder(args.Length > 3), StringLoader.LoadString(310029363) );
            // With fewer than three arguments only the closing message is logged and nothing is
            // restarted.
            if (args.Length > 2)
            {
                int processId = 0;
                try
                {
                    // This must run before the first window is created. UI-thread exceptions then
                    // go to Application_ThreadException instead of ending the process.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                    Application.ThreadException += Application_ThreadException;

                    Logger.LogMessage( StringLoader.LoadString(310029344) + args[0] + StringLoader.LoadString(310029515) + args[1] + StringLoader.LoadString(310029515)  + args[2]);

                    processId = Convert.ToInt32(args[0]);
                    // Arguments 1 to 3 are Base64 of UTF-8 text. Bad Base64, or a non-numeric
                    // process id, throws into the catch below, which logs the error and exits
                    // without restarting anything.
                    string currApp = DecodeBase64( args[1] );
                    string appPackageFullName = DecodeBase64(args[2]);
                    string isServiceFlag = null;
                    bool runAsServiceFlag = false;

                    if(args.Length > 3)
                    {
                        // One exact marker means the application itself ran as a service. Any
                        // other fourth argument is decoded as the name of a service to start
                        // afterwards.
                        if (args[3] == StringLoader.LoadString(310029507))
                            runAsServiceFlag = true;
                        else
                        {
                            isServiceFlag = DecodeBase64(args[3]);
                            Logger.LogMessage(StringLoader.LoadString(310029563) + isServiceFlag);
                        }
                    }

                    var restarter = new ProcessRestarter(processId, currApp, appPackageFullName, isServiceFlag, runAsServiceFlag);
                    // Restart runs on a worker thread so the message loop keeps the window
                    // responsive. It ends by signalling shutdown, which closes the form and lets
                    // Application.Run return.
                    Thread launcherThread = new Thread(() => restarter.Restart());
                    launcherThread.Start();

                    mainForm = new ProgressForm();
                    Application.Run(mainForm);

                    Logger.LogMessage(StringLoader.LoadString(310029457));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return;
                }
            }

            Logger.LogMessage(StringLoader.LoadString(310029440));
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.LogError(StringLoader.LoadString(310029480));
            Logger.LogException(e.ExceptionObject as Exception);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.LogError(StringLoader.LoadString(310029480));
            Logger.LogException(e.Exception);
        }

        private static string GetLogFolder(bool isService)
        {
            if(isService == false)
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringLoader.LoadString(310030162));
            else
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringLoader.LoadString(310030162));
        }

        static void OnShutdown( object sender, EventArgs args )
        {
            // Shutdown is signalled from the worker thread, so Close has to be marshalled onto the
            // UI thread.
            if (mainForm.InvokeRequired)
            {
                    mainForm.Invoke(new MethodInvoker(() => { mainForm.Close(); }));
            }
            else
            {
                mainForm.Close();
            }
        }

        public static String EncodeBase64(String text)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }

        public static String DecodeBase64(String text)
        {
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
