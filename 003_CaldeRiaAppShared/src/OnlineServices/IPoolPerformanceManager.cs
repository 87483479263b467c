/*
 * Looks up performance per service and algorithm and derives a decimal volatility from it;
 * PossibleRun is the update entry point.
 */
using CaldeRia.Infrastructure.Cloud.PoolPerformanceModels;
using CaldeRia.Infrastructure.Intelligence;

namespace CaldeRia.App.Shared.OnlineServices
{
    public interface IPoolPerformanceManager 
    {
        decimal GetEffectiveVolatility(AlgorithmPerformance performance);
        AlgorithmPerformance GetPerformance(OnlineServiceType serviceType, string algorithm);
        void PossibleRun();
    }
}
