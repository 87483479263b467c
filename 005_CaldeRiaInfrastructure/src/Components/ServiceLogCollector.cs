/*
 * Reads the tail of a named log file in the Logger's log directory and returns it zipped inside a
 * ServiceLog; one entry point serves the service log and another the calderia log.
 */
using System;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components
{
    public class ServiceLogCollector
    {
        public ServiceLogCollector()
        {
        }

        public ServiceLog GetServiceLog()
        {
            Logger.LogMessage("Begin getting service logs");
            return GetServiceLog("service.log");
        }

        public ServiceLog GetCaldeRiaLog()
        {
            return GetServiceLog("calderia.log");
        }

        private ServiceLog GetServiceLog(string filename)
        {
            ServiceLog result = new ServiceLog();
            try
            {
                // The file name is appended directly to Logger.GetPath(), so that path has to end
                // with a separator.
                string logPath = Logger.GetPath() + filename;
                string textData = Logger.GetLogLastLines(logPath, (int)(1000 * 120));
                result.LogData = CompressHelper.Zip(textData);
            }
            catch (Exception e)
            {
                // Any failure is logged, and an empty ServiceLog with LogData left unset is
                // returned instead of an exception.
                Logger.LogException(e, true);
            }

            return result;
        }
    }
}
