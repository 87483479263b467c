using System;
using System.Collections.Generic;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.Infrastructure.Components.WebProxy;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.NetworkScan;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// Answers a manager's commands, on the local server's channels and on the cloud channel
    /// alike. A channel is served once ConnectService has given the service password; the cloud
    /// channel is authorized by its token when it connects.
    /// </summary>
    public class ServiceCommandHandler
    {
        private static readonly object Authenticated = new object();

        public static void SetAuthenticated(IChannel channel)
        {
            channel.Context = Authenticated;
        }

        public static bool IsAuthenticated(IChannel channel)
        {
            return channel.Context == Authenticated;
        }

        /// <summary>
        /// Returns the reply, or null for a command this service does not know.
        /// </summary>
        public Message HandleCommand(IChannel channel, Message message)
        {
            var header = message.Header;
            switch (header.Name)
            {
                case Message.PingCommand:
                    return Message.CreateReply(header, StatusCode.Ok);
                case MinerCommands.ConnectService:
                    return Message.CreateReply(header, (object)ConnectService(channel, message.GetContent<Authentication>()));
            }

            if (channel.Context != Authenticated)
            {
                Logger.LogWarning("Command " + header.Name + " refused on channel " + channel.Id + ": not connected with the service password");
                return Message.CreateReply(header, new CommunicationResult(StatusCode.Unauthorized, "ConnectService first"));
            }

            switch (header.Name)
            {
                case ServiceCommands.GetSystemStatus:
                    return Message.CreateReply(header, (object)CoreContext.Instance.GetSystemStatus(null));
                case ServiceCommands.GetServiceLog:
                    return Message.CreateReply(header, (object)new ServiceLogCollector().GetLog());
                case MinerCommands.UpdateSettings:
                    CoreContext.Instance.UpdateSettings(message.GetContent<MinerSettings>());
                    return Message.CreateReply(header, StatusCode.Ok);
                case MinerCommands.AddMinerCommand:
                    CoreContext.Instance.MinerController.AddCommand(message.GetContent<MinerCommand>());
                    return Message.CreateReply(header, StatusCode.Ok);
                case MinerCommands.BatchMinerCommand:
                    CoreContext.Instance.MinerController.AddCommand(message.GetContent<BatchMinerCommand>());
                    return Message.CreateReply(header, StatusCode.Ok);
                case MinerCommands.NetworkScanStart:
                    CoreContext.Instance.StartNetworkScan(message.GetContent<NetworkScanStart>());
                    return Message.CreateReply(header, StatusCode.Ok);
                case MinerCommands.NetworkScanStop:
                    CoreContext.Instance.StopNetworkScan();
                    return Message.CreateReply(header, StatusCode.Ok);
                case ServiceCommands.GetClockingSettings:
                    return Message.CreateReply(header, (object)CoreContext.Instance.ClockingController.GetClockingSettings());
                case ServiceCommands.SetClockingSettings:
                    return Applied(header, CoreContext.Instance.ClockingController.SetClockingSettings(message.GetContent<List<AbCommand>>()));
                case ServiceCommands.SetClockingProfile:
                    var profile = message.GetContent<SetClockingProfileDto>();
                    var clocking = CoreContext.Instance.ClockingController;
                    return Applied(header, clocking.SetClockingSettingsOnMiner(clocking.GetClockingProfile(profile.ClockingProfileType, profile.ProfileId), null, false));
                case ServiceCommands.RemoteWebRequest:
                    return Message.CreateReply(header, (object)RemoteWebRequest(message.GetContent<RemoteWebRequestDto>()));
            }
            return null;
        }

        private static Message Applied(MessageHeader header, bool applied)
        {
            return applied ? Message.CreateReply(header, StatusCode.Ok) : Message.CreateReply(header, new CommunicationResult(StatusCode.Failure, header.Name + " not applied"));
        }

        /// <summary>
        /// Passes the manager's request bytes to the web interface of one of this service's
        /// miners and answers with the bytes it sent back; null for a miner it does not have.
        /// </summary>
        private static RemoteWebRequestDto RemoteWebRequest(RemoteWebRequestDto request)
        {
            var miner = CoreContext.Instance.MinerController.GetAllMiners().Find(m => m.ID == request.MinerId);
            if (miner == null)
            {
                Logger.LogWarning("RemoteWebRequest for unknown miner " + request.MinerId);
                return null;
            }
            return new RemoteWebRequestDto { MinerId = request.MinerId, Data = WebServerRequest.SendWebRequest(miner.GetHostname(), 80, request.Data ?? new byte[0]) };
        }

        private ServiceStatus ConnectService(IChannel channel, Authentication authentication)
        {
            string password = authentication?.Password ?? string.Empty;
            if (password != (AMSConfig.ServicePassword ?? string.Empty))
            {
                Logger.LogWarning("ConnectService from " + channel.RemoteEndPoint + ": wrong password");
                channel.Context = null;
                return new ServiceStatus(ServiceState.AuthFailed);
            }

            SetAuthenticated(channel);
            Logger.LogMessage("ConnectService from " + channel.RemoteEndPoint + ": connected");
            return new ServiceStatus(CoreContext.Instance.HasReceivedSettingsFromClient ? ServiceState.Running : ServiceState.WaitingSettings)
            {
                Version = AssemblyHelper.GetVersionString()
            };
        }
    }
}
