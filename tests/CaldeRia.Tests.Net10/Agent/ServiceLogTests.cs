using System;
using System.IO;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Agent
{
    [Collection("Agent core")]
    public class ServiceLogTests
    {
        [Fact]
        public void ServiceLogSentToTheManagerIsTheLogTheServiceWrites()
        {
            string folder = Path.Combine(Path.GetTempPath(), "agent-log-" + Guid.NewGuid().ToString("N"));
            // The service starts its log under its branded name, as the agent's start does.
            Logger.Init(folder, CoreContext.GetBrandedServiceName());
            Logger.LogMessage("marker line of the service");

            var log = new ServiceLogCollector().GetLog();

            Assert.Contains("marker line of the service", CompressHelper.Unzip(log.LogData));
            Directory.Delete(folder, true);
        }
    }
}
