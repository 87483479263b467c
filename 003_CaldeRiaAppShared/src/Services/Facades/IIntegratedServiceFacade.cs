/*
 * Gives the local machine's SystemStatus through a single-method facade.
 */
using CaldeRia.Infrastructure.Contracts.Status.System;

namespace CaldeRia.App.Shared.Services.Facades
{
    public interface IIntegratedServiceFacade
    {
        SystemStatus GetLocalSystemStatus();
    }
}
