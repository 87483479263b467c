/*
 * Platform hooks the server calls through. InitConfig yields a StartupInfo, InitPreUi, InitUi and
 * InitFinalize are separate initialization steps (InitFinalize returns a bool), and the rest cover
 * web serving, exit, and dispatch through SafeBeginInvoke.
 */
namespace CaldeRia.App.Shared.Application.ServerPlatform
{
    public interface IServerPlatform
    {
        StartupInfo InitConfig();
        void InitPreUi();
        void InitUi();
        bool InitFinalize();
        void LogInitDetails();
        void SetupAutoStart();
        byte[] GetWebIcon();
        void OpenWebsiteBuy();
        void PrepareServer();
        void StartWebServer();
        void Exit();
        void ProcessCommandLine(string[] args);
        string GetComputerSidHash();
        void OnNextInstance();
        void CloseForms();
        void SafeBeginInvoke(System.Action method);
        bool IsProcessAdministrator();
    }
}
