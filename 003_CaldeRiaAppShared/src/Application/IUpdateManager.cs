/*
 * Declares the update manager contract. Check returns a bool and passes back ReleaseData through
 * an out parameter. DownloadRelease reports its outcome to a callback rather than returning it.
 * The CheckedRelease event lets listeners react after a check.
 */
using System;
using GARVARO.Infrastructure.ReleaseManagement;

namespace CaldeRia.App.Shared.Application
{
    public interface IUpdateManager
    {
        bool HasRelease { get; set; }

        event EventHandler CheckedRelease;

        bool Check(out ReleaseData releaseData);

        void DownloadRelease(Action<bool> resultAction);

        string FormatHtml(ReleaseData releaseData);

        string GetReleaseNotes();

        void PossibleRun();

        void PrepareRestart();

        void UpdateService();

        void TriggerUpdate();

        string GetEffectiveDataUrl();

        string GetEffectiveDevDataUrl();
    }
}
