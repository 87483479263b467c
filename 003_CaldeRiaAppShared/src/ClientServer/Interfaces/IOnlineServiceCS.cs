/*
 * Online service refresh through a synchronous UpdateNow, with an Updated event that carries no
 * payload.
 */
using System;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IOnlineServiceCS
    {
        event EventHandler Updated;
        void UpdateNow();
    }
}
