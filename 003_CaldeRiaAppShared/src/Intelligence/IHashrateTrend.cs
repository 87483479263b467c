/*
 * Contract returning current and history hashrate lists for a miner id, plus PossibleRun.
 */
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Intelligence
{
    public interface IHashrateTrend
    {
        List<double> GetCurrentHashrates(int minerId);
        List<double> GetHistoryHashrates(int minerId);
        void PossibleRun();
    }
}
