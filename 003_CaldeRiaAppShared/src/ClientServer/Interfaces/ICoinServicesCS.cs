/*
 * Coin service refresh through UpdateAsync, with Updated and SourceChanged events that carry no
 * payload.
 */
using System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface ICoinServicesCS
    {
        event EventHandler Updated;
        event EventHandler SourceChanged;

        Task UpdateAsync();
    }
}
