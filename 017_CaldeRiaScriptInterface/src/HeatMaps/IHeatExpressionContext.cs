/*
 * Declares what a heat expression can read: chip, PCB and PIC temperatures by index and position,
 * and worker names.
 */
namespace CaldeRia.ScriptInterface.HeatMaps
{
    public interface IHeatExpressionContext
    {
        int GetChipTemp(int index, int position);

        int GetPcbTemp(int index, int position);

        int GetPicTemp(int index, int position);

        string GetWorker();

        string GetWorkerShort(int index);
    }
}
