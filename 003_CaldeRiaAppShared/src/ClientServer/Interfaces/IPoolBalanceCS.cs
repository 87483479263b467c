/*
 * Pool balance refresh through UpdateAsync, with an Updated event that carries no payload.
 */
using System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IPoolBalanceCS
    {
        event EventHandler Updated;
        Task UpdateAsync();
    }
}
