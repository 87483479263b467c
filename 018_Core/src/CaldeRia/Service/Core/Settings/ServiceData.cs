using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Service.Core.Settings
{
    /// <summary>
    /// What the service keeps between starts: the settings the manager sent last and the miners
    /// it has running.
    /// </summary>
    public class ServiceData
    {
        public MinerSettings MinerSettings { get; set; } = new MinerSettings();

        public ActiveMinerStore ActiveMinerStore { get; set; } = new ActiveMinerStore();
    }
}
