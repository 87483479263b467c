/*
 * Facade for system-level calls to a host: screen capture, clocking settings and profiles, file
 * listing, the service log, system status, remote web requests relayed for a miner, status
 * re-initialization and software upload. Every method except GetSystemStatus returns a task. The
 * alias fixes which SystemStatus type these signatures use when more than one imported namespace
 * could supply one.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;
using SystemStatus = CaldeRia.Infrastructure.Contracts.Status.System.SystemStatus;

namespace CaldeRia.App.Shared.Services.Facades
{
    public interface ISystemServiceFacade
    {
        Task<byte[]> CaptureScreenAsync(Host host, bool windowOnly, int minerId);
        Task<AbSystem> GetClockingSettingsAsync(Host host);
        Task<List<FileEntry>> GetFilesAsync(Host host, string path, string filters, bool browseUploadedSoftware);
        Task<ServiceLog> GetServiceLogAsync(Host host);
        SystemStatus GetSystemStatus(Host host);
        Task<SystemStatus> GetSystemStatusAsync(Host host);

        Task<RemoteWebRequestDto> RemoteWebRequestAsync(Host host, int minerId, byte[] requestData);
        Task<bool> SetClockingProfileAsync(Host host, ClockingProfileType profileType, int profileId);
        Task<bool> SetClockingSettingsAsync(Host host, List<AbCommand> commandList);
        Task<bool> SystemStatusReInitializeAsync(Host host);
        Task<bool> UploadSoftwareAsync(Host host, string folderName, List<FileContent> contentList);
    }
}
