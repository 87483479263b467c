/*
 * Contract for supplying the known algorithms as a list of AlgorithmInfo entries.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Components.Algorithm
{
    public interface IAlgorithmProvider
    {
        List<AlgorithmInfo> GetList();
    }
}
