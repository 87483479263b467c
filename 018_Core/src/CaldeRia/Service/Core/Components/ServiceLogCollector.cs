/*
 * Gathers the end of the service's branded log file, zips it into a ServiceLog and returns it,
 * logging the request and any error rather than throwing.
 */
using System;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Service.Core.Components
{
    public class ServiceLogCollector
    {
        public ServiceLogCollector()
        {
        }

        public ServiceLog GetLog()
        {
            Logger.LogMessage("Client wants the service log");
            // Created before the try, so a failure still returns this object with LogData left
            // unset.
            var serviceLog = new ServiceLog();
            try
            {
                string logData = "";
                // Reads only the tail of the service's log, bounded by 120000, so large logs stay
                // small enough to send.
                logData = Logger.GetLogLastLines(Logger.GetPath() + "//" + CoreContext.GetBrandedServiceName() + ".log", 120000);
                serviceLog.LogData = CompressHelper.Zip(logData);
            }
            catch (Exception ex)
            {
                // The exception is only logged, never rethrown.
                Logger.LogException(ex, true, null, false, true);
            }
            return serviceLog;
        }
    }
}
