/*
 * Tracks connected clients: it disconnects clients by a list of ids, reads a ClientInfoEvent, and
 * raises changes carrying that same type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IClientServer
    {
        Task DisconnectClients(List<int> clientIds);

        ClientInfoEvent GetClientInfo();
        event EventHandler<ClientInfoEvent> ConnectedClientsChanged;
    }
}
