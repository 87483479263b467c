using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using SystemStatus = CaldeRia.Infrastructure.Contracts.Status.System.SystemStatus;

namespace CaldeRia.App.Shared.Services.Facades
{
    /// <summary>
    /// The system side of a host's service (status, log, files, screen, clocking, uploads, web
    /// requests to its miners), on the host channels of the miner service facade; the integrated
    /// service is the local host's.
    /// </summary>
    public class SystemServiceFacade : ISystemServiceFacade, IIntegratedServiceFacade
    {
        private readonly MinerServiceFacade link;

        public SystemServiceFacade(MinerServiceFacade link)
        {
            this.link = link;
        }

        public async Task<byte[]> CaptureScreenAsync(Host host, bool windowOnly, int minerId)
        {
            return (await link.CommandReplyAsync<ByteDto>(host, ServiceCommands.CaptureScreen, new CaptureScreenDto { WindowOnly = windowOnly, MinerId = minerId }).ConfigureAwait(false))?.Data;
        }

        public Task<AbSystem> GetClockingSettingsAsync(Host host)
        {
            return link.CommandReplyAsync<AbSystem>(host, ServiceCommands.GetClockingSettings);
        }

        public Task<List<FileEntry>> GetFilesAsync(Host host, string path, string filters, bool browseUploadedSoftware)
        {
            return link.CommandReplyAsync<List<FileEntry>>(host, ServiceCommands.GetFiles, new GetFilesDto { Path = path, Filters = filters, BrowseUploadedSoftware = browseUploadedSoftware, HostId = host.ID });
        }

        public Task<ServiceLog> GetServiceLogAsync(Host host)
        {
            return link.CommandReplyAsync<ServiceLog>(host, ServiceCommands.GetServiceLog);
        }

        public SystemStatus GetLocalSystemStatus()
        {
            return GetSystemStatus(Host.HostLocal);
        }

        public SystemStatus GetSystemStatus(Host host)
        {
            return Task.Run(() => GetSystemStatusAsync(host)).Result;
        }

        public Task<SystemStatus> GetSystemStatusAsync(Host host)
        {
            return link.CommandReplyAsync<SystemStatus>(host, ServiceCommands.GetSystemStatus);
        }

        public Task<RemoteWebRequestDto> RemoteWebRequestAsync(Host host, int minerId, byte[] requestData)
        {
            return link.CommandReplyAsync<RemoteWebRequestDto>(host, ServiceCommands.RemoteWebRequest, new RemoteWebRequestDto { MinerId = minerId, Data = requestData });
        }

        public Task<bool> SetClockingProfileAsync(Host host, ClockingProfileType profileType, int profileId)
        {
            return link.Send(host, ServiceCommands.SetClockingProfile, new SetClockingProfileDto { ClockingProfileType = profileType, ProfileId = profileId, HostId = host.ID });
        }

        public Task<bool> SetClockingSettingsAsync(Host host, List<AbCommand> commandList)
        {
            return link.Send(host, ServiceCommands.SetClockingSettings, commandList);
        }

        public Task<bool> SystemStatusReInitializeAsync(Host host)
        {
            return link.Send(host, ServiceCommands.SystemStatusReInitialize, null);
        }

        public Task<bool> UploadSoftwareAsync(Host host, string folderName, List<FileContent> contentList)
        {
            return link.Send(host, ServiceCommands.UploadSoftware, new UploadSoftwareDto { FolderName = folderName, FileContentList = contentList, HostId = host.ID });
        }
    }
}
