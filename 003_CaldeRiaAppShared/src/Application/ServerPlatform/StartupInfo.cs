namespace CaldeRia.App.Shared.Application.ServerPlatform
{
    /// <summary>
    /// What a server host's configuration step (IServerPlatform.InitConfig) hands on to the rest of
    /// its startup.
    /// </summary>
    public class StartupInfo
    {
    }
}
