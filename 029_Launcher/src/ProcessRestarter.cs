using System;
using BriraRex.Maintenance.Client.Components;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using GARVARO.Launcher;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Launcher Class
/// </summary>
internal sealed class ProcessRestarter
{
    private int m_processId;
    private string m_execApp;
    private string m_localPackage;
    private string m_serviceName;
    /// <summary>
    /// True when the launching application ran as a service. It is read only when the maintenance
    /// call did not report a running upgrade.
    /// </summary>
    private bool m_servicePrev;

    /// <summary>
    /// initialize the launcher.
    /// Args[0] - Current aplication ProcessID
    /// Args[1] - Current application FullName
    /// Args[2] - Upgrade package FullName
    /// - OPTIONAL -
    /// Args[3] - null / given string / or the current-service flag
    /// </summary>
    /// <param name="processId"></param>
    /// <param name="execApp"></param>
    /// <param name="localPackage"></param>
    /// <param name="serviceName"></param>
    /// <param name="isServiceCurrent"></param>
    public ProcessRestarter(int processId, string execApp, string localPackage, string serviceName, bool isServiceCurrent)
    {
        m_processId = processId;
        m_execApp = execApp;
        m_localPackage = localPackage;
        m_serviceName = serviceName;
        m_servicePrev = isServiceCurrent;
    }

    /// <summary>
    /// Launch Upgrade Application
    /// Process: 
    /// ************************************************************************
    /// --> First we wait for the application to close  <(execApp)
    /// --> then we apply the upgrade package <(localPackage)
    /// ==> after the upgrade has finished. we re-open the <app>  
    /// 
    /// </summary>
    public bool Restart()
    {
        // Flag to indicate a service to be restared.
        bool isServicerestart = m_serviceName != null;

        // Flag that indicates whether the application was started again.
        bool isStartApplication = false;

        // 1. Waiting until <app> is closed by user
        Logger.LogMessage(StringLoader.LoadString(310029661) + m_processId);

        // 1. wait until app is really closed (30 sec just in case)
        if (isApplicationClosed())
        {
            // Flag that indicates whether we processed the upgrade or not.
            bool isUpgradeProcessed = false;

            var directory = Path.GetDirectoryName(m_execApp);

            // 2. Apply Upgrade
            try
            {
                Logger.LogMessage(StringLoader.LoadString(310029636) + m_localPackage + StringLoader.LoadString(310029592) + directory);
                MaintenanceProvider btflistenOverNetProvider = new MaintenanceProvider();
                // A positive result is treated as the id of the upgrade process to wait on. Zero
                // or less means no upgrade is known to be running.
                var err = btflistenOverNetProvider.UpgradeService(x => x.UpgradeApplication(m_localPackage, directory, true));
                Logger.LogMessage(StringLoader.LoadString(310029590) + err);

                // 3. if the upgrade is running, wait for it to exit
                if (err > 0)
                {
                    isUpgradeProcessed = true;
                    // Whether this wait finishes or times out, the code goes on to restart the
                    // application.
                    var processed = ProcessHelper.WaitProcessExit(err, 70);
                    Logger.LogMessage(StringLoader.LoadString(310029612) + processed);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            // Restart application
            if (!isUpgradeProcessed && m_servicePrev)
            {
                var upgradeCommand = StringLoader.LoadString(310029776) + m_localPackage +
                                     StringLoader.LoadString(310029773) + directory +
                                     StringLoader.LoadString(310029815);

                // always run as adminstrator
                var psi = ProcessHelper.PrepareElevatedLaunch();
                psi.FileName = StringLoader.LoadString(310029807);
                psi.Arguments = upgradeCommand;
                Process.Start(psi);

                Program.GetShutdownToken().SetShutDown();
                return true;
            }

            Logger.LogMessage(StringLoader.LoadString(310029713) + isServicerestart);

            try
            {
                // The restart happens even when the upgrade call threw, so the previous install is
                // started again.
                if (isServicerestart == false)
                {
                    Logger.LogMessage(StringLoader.LoadString(310029759) + m_execApp);
                    Process.Start(new ProcessStartInfo(m_execApp));
                }
                else
                {
                    Logger.LogMessage(StringLoader.LoadString(310029403) + m_serviceName);
                    ServiceTools.StartService(m_serviceName);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
            // This is set even if starting the application or service threw.
            isStartApplication = true;
        }
        // This is also reached when the application never closed. Then nothing is upgraded or
        // restarted, and false is returned.
        Logger.LogMessage(StringLoader.LoadString(310029379));
        Program.GetShutdownToken().SetShutDown();
        return isStartApplication;
    }


    /// <summary>
    /// Gets the current path.
    /// </summary>
    /// <returns>Current path</returns>
    public string GetExecutableDirectory()
    {
        // This is the launcher's own folder, not the target application's.
        return Path.GetDirectoryName(Application.ExecutablePath);
    }

    /// <summary>
    /// Checks whether an application is closed or not
    /// </summary>
    /// <returns></returns>
    private bool isApplicationClosed()
    {
        bool retVal = false;

        try
        {
            // Polls once a second up to 30 times, then checks once more. That allows at most about
            // 30 seconds, plus 1 second for the process to finish closing.
            for (var i = 0; i < 30 && isAppRunning(); i++)
                System.Threading.Thread.Sleep(1000);

            if (isAppRunning())
            {
                Logger.LogError(StringLoader.LoadString(310029422));
                return false;
            }
            //Let application fully close
            System.Threading.Thread.Sleep(1000);

            retVal = true;
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
        return retVal;
    }

    /// <summary>
    /// Check if application is still running
    /// </summary>
    /// <returns></returns>
    private bool isAppRunning()
    {
        try
        {
            // GetProcessById throws when no process has this id, so the caught exception is read
            // as not running.
            Process application = Process.GetProcessById(m_processId);
            if (application == null || application.HasExited)
                return false;
            else
                return true;
        }
        catch (Exception)
        {
        }
        return false;
    }
}
