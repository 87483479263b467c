/*
 * Collection manager for AlgorithmInfo that adds two queries for user-defined entries, a plain one
 * and a working variant.
 */
using CaldeRia.Infrastructure.Contracts.Settings;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities
{
    public interface IAlgorithmCM : ICollectionManager<AlgorithmInfo>
    {
        List<AlgorithmInfo> GetUserDefined();
        List<AlgorithmInfo> GetWorkingUserDefined();
    }
}
