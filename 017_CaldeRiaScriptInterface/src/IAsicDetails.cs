/*
 * Declares per-miner ASIC detail access: updating and resetting notes for a list of miners under a
 * prefix, reading worker names, and reading chip, PCB, PIC and inlet temperatures.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.ScriptInterface
{
    public interface IAsicDetails
    {
        void UpdateNotes(List<IMinerBase> minerList, string prefix);

        void ResetNotes(List<IMinerBase> minerList, string prefix);

        string GetMinerFullWorker(IMinerBase miner);

        string GetMinerWorker(IMinerBase miner);

        /// <summary>
        /// The three board temperatures are addressed by the same index and position pair that
        /// IHeatExpressionContext uses, with the miner passed explicitly.
        /// </summary>
        int GetPcbTemperature(IMinerBase miner, int index, int position);

        int GetChipTemperature(IMinerBase miner, int index, int position);

        int GetPicTemperature(IMinerBase miner, int index, int position);

        int GetInletTemperature(IMinerBase miner);
    }
}
