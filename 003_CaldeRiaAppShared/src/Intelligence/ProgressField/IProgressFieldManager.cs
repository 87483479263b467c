/*
 * Contract producing three progress text lines and a small line for a miner, plus Validate, which
 * returns a string for an expression.
 */
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Intelligence.ProgressField
{
    public interface IProgressFieldManager
    {
        string GetLine1(MinerBase miner);
        string GetLine2(MinerBase miner);
        string GetLine3(MinerBase miner);
        string GetSmallLine1(MinerBase miner);
        string Validate(string expression);
    }
}
