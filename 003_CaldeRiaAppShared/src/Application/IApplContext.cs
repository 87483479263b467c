/*
 * Declares the application-context contract: logger setup, time since start, config saving,
 * performance-mode checks, settings-change events, queuing work through SafeBeginInvoke, exit, and
 * whether the process is client or server.
 */
using System;

namespace CaldeRia.App.Shared.Application
{
    public interface IApplContext
    {
        bool InitLogger(string subFolder);

        bool RecentlyStarted();

        int SecondsSinceStart();

        void SaveForceUiThread();

        void TriggerChangeHint();

        void SaveConfig();

        void SaveClientConfig();

        bool IsStatisticsPerformanceMode();

        bool IsHighPerformanceMode();

        void SafeBeginInvoke(Action method);

        event EventHandler SettingsChanged;

        event EventHandler SettingsAfterChanged;

        void Exit(bool isWindowsShutdown = false);

        bool IsClient();

        bool IsServer();
    }
}
