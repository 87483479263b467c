using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// Engine types, in the order they are to be tried.
    /// </summary>
    public class MinerEngineTypeList : List<string>
    {
    }
}
