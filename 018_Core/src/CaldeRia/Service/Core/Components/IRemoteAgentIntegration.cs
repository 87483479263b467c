namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// Starts and stops all mining of the agent at once.
    /// </summary>
    public interface IRemoteAgentIntegration
    {
        bool IsMining();

        void StartMining();

        void StopMining();
    }
}
