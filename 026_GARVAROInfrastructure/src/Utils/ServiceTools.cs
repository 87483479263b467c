using System;
using System.ServiceProcess;

namespace GARVARO.Infrastructure.Utils
{
    public static class ServiceTools
    {
        /// <summary> Starts the service and waits up to a minute for it to run. </summary>
        public static void StartService(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                if (controller.Status != ServiceControllerStatus.Running)
                {
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
                }
            }
        }
    }
}
