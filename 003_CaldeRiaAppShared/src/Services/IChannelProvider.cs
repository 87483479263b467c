/*
 * Runs a delegate against the miner or system service contract and returns the delegate's result;
 * Shutdown is declared alongside.
 */
using CaldeRia.Service.Contracts.ServiceContracts;
using System;

namespace CaldeRia.App.Shared.Services
{
    public interface IChannelProvider
    {
        T MinerService<T>(Func<IMinerService, T> methodExpression);
        T SystemService<T>(Func<ISystemService, T> methodExpression);
        void Shutdown();
    }
}
