/*
 * Actions run against miners, plus a factory that binds them. IAsicActionsFactory.Create takes the
 * miner list and the AuditUser, so the IAsicActions methods it returns take neither.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Asic
{
    public interface IAsicActions
    {
        void AntminerKernelLog();
        void RunSetCustomProperties(string config);
        /// <summary>
        /// asSingleCommand is false when the caller omits it.
        /// </summary>
        void RunSsh(string command, bool asSingleCommand = false);
        void RunWebReboot();
        void RunWebSetProperty(AntminerWebPropertyType propertyType, bool value);
        void SetNetworkIp(bool isStatic, string ipAddressExpr, string netMask, string defaultGateway, string dnsServer);
    }
    public interface IAsicActionsFactory
    {
        IAsicActions Create(List<MinerBase> minerList, AuditUser user);
    }
}
