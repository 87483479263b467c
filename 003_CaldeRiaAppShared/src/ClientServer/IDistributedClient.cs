/*
 * Client side of the distributed connection. The client connects to an address and port,
 * authenticates with a user, a password and a ServiceStatus, then reads configuration and pushes
 * individual pieces of it. Each push answers with a StatusCode. Connection state changes and
 * failed automatic authentication are raised as events.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;

namespace CaldeRia.App.Shared.ClientServer
{
    public interface IDistributedClient
    {
        ChannelTimeouts ChannelTimeouts { get; }
        ConnectionState ConnectionState { get; }
        /// <summary>
        /// reconnectTime defaults to TimeSpan.Zero when omitted.
        /// </summary>
        Task<StatusCode> Connect(IPAddress address, int port, TimeSpan reconnectTime = default);
        Task<AuthResultDto> ConnectService(string user, string password, ServiceStatus serviceStatus);
        void Disconnect();
        string GetLastEndpoint();
        Task<StatusCode> UpgradeService(string user, string password);

        /// <summary>
        /// Returns only a bool, unlike the update methods below, which each return a StatusCode.
        /// </summary>
        Task<bool> GetConfig();
        Task<StatusCode> UpdateConfig(ConfigDataDto config);
        Task<StatusCode> UpdateItem(UpdateItemDto update);
        Task<StatusCode> UpdateCoin(CoinBase update);
        Task<StatusCode> UpdatePoolCoin(DefinePoolCoinDto dto);
        Task<StatusCode> UpdateMiner(ConfigMinerDto config);
        Task<StatusCode> UpdateMinerSortOrder(SortOrderDto sortOrder);

        Task<ServiceLog> GetLog();

        event EventHandler<ConnectionState> ConnectionStateChanged;
        /// <summary>
        /// The handler receives the AuthResultDto of the failed attempt.
        /// </summary>
        event EventHandler<AuthResultDto> AutoAuthFailed;
    }
}
