using System;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    /// <summary>
    /// The connected clients of the server, as IClientServer gives them and reports their changes.
    /// </summary>
    public class ClientInfoEvent : EventArgs
    {
    }
}
