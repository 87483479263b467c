/*
 * Sends one API request to a miner and returns the response text, or null when nothing was read.
 * ExecuteRequest settles the timeout, then calls connect up to three times if the settings
 * provider allows retries. connect splits an optional port from the hostname, sends the request
 * over HTTP or through the client from ConnectionAbstractionFactory, and fills a
 * SocketConnectionResult. Exceptions are caught there and mark the result as failed. They are
 * rethrown only when the caller asked for it and no data arrived. The optional diagnostics builder
 * is shared by every call on the instance and keeps growing until it is replaced.
 */
using System;
using System.Text;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components.ApiSocket
{
    /// <summary>
    /// Contains just base functionality and doesn't connect to the miner directly.
    /// </summary>
    public class SocketCommandSender
    {
        /// <summary>
        /// Used only in the catch block of connect, to log failed requests when provider logging is
        /// on.
        /// </summary>
        readonly LogContext _scanLog = new LogContext(3);
        int _defaultApiPort;
        private readonly bool _readOnce;
        private readonly bool _useHttp;
        private readonly bool _readUntilNewline;

        readonly IApiSocketSettingsProvider _settingsProvider;
        /// <summary>
        /// Null turns diagnostics off. Otherwise every connect attempt, retries included, appends
        /// its lines to the caller's builder.
        /// </summary>
        StringBuilder _scanLog2;

        /// <summary>
        /// Port to use if the IP or hostname string doesn't already contain the port.
        /// </summary>
        public SocketCommandSender(IApiSocketSettingsProvider settingsProvider, int defaultApiPort, bool readOnce = false,
            bool useHttp = false, bool readUntilNewline = false)
        {
            // readOnce and readUntilNewline are passed unchanged to client.Send. useHttp switches
            // connect to the HTTP download path for every request.
            _settingsProvider = settingsProvider;
            _defaultApiPort = defaultApiPort;
            _readOnce = readOnce;
            _useHttp = useHttp;
            _readUntilNewline = readUntilNewline;
        }

        /// <summary>
        /// Options for additional diagnostics while connecting to a miner.
        /// </summary>
        public void SetDiagnosticsLog(StringBuilder builder)
        {
            _scanLog2 = builder;
        }

        /// <summary>
        /// Clamps the provider timeout to at least 2 seconds, so a provider value of 0 or 1 gives 2
        /// and a value of 5 stays 5.
        /// </summary>
        int GetApiReadTimeout()
        {
            int timeout = _settingsProvider.ApiConnectionTimeout;
            if (timeout < 2)
            {
                timeout = 2;
            }
            return timeout;
        }

        /// <summary>
        /// Resolves the hostname for the miner through the settings provider.
        /// </summary>
        public string ExecuteRequest(MinerBase miner, string data, bool throwException = false, int timeoutSeconds = 0)
        {
            return ExecuteRequest(_settingsProvider.GetHostnameForApi(miner), data, throwException, timeoutSeconds, miner);
        }

        public string ExecuteRequest(string hostname, string data, bool throwException = false, int timeoutSeconds = 0, MinerBase miner = null)
        {
            // Zero or a negative value means "use the provider timeout", so the default argument
            // of 0 always resolves to at least 2 seconds.
            if (timeoutSeconds <= 0)
            {
                timeoutSeconds = GetApiReadTimeout();
            }

            // connect once
            SocketConnectionResult connectionResult = connect(hostname, data, throwException, timeoutSeconds, miner);
            // Retries happen only while the result is flagged as failed. With a 5-second timeout,
            // the attempts use 5, 7 and 10 seconds.
            if (connectionResult.IsFailure && _settingsProvider.ApiConnectionRetry)
            {
                // on first failure try again with a timeout 2 seconds longer
                connectionResult = connect(hostname, data, throwException, timeoutSeconds + 2, miner);
            }

            // Skipped once the first retry has succeeded, because IsFailure is then false on the
            // new result.
            if (connectionResult.IsFailure && _settingsProvider.ApiConnectionRetry)
            {
                // on second failure try again with a timeout 5 seconds longer then stop trying
                connectionResult = connect(hostname, data, throwException, timeoutSeconds + 5, miner);
                if (connectionResult.IsFailure && _settingsProvider.ApiUseLogging)
                {
                    Logger.LogInfo("retry failed twice on hostname " + hostname);
                }
            }
            
            // May be null or empty after failed attempts, so callers must check before parsing.
            return connectionResult.Data; 
        }

        public string GetHostAndPort(string hostname, out int port)
        {
            // With no colon, IndexOf returns -1. A null hostname gives 0. Neither passes the > 0
            // test, so both keep the default port.
            int portDelimter = hostname?.IndexOf(':') ?? 0;
            port = _defaultApiPort;
            if (portDelimter > 0)
            {
                if (int.TryParse(hostname.Substring(portDelimter + 1), out int portTemp))
                {
                    port = portTemp;
                }
                hostname = hostname.Substring(0, portDelimter);
            }

            // Applied after the split, so a port written in the hostname string still wins over
            // the default.
            if (_settingsProvider.ApiForceLocalhost)
            {
                hostname = "127.0.0.1";
            }
            
            return hostname;
        }

        SocketConnectionResult connect(string hostname, string data, bool throwException, int timeoutSeconds, MinerBase miner)
        {
            DateTime start = DateTime.UtcNow;

            SocketConnectionResult result = new SocketConnectionResult();
            string connectMessage = "";

            try
            {
                // The client is created before the transport is chosen, so this runs on the HTTP
                // path as well.
                var client = ConnectionAbstractionFactory.GetApiClient(miner);

                //building connect message only for hook reporting
                connectMessage = "Connecting to " + hostname + " for data " + data;

                if (_settingsProvider.ApiUseLogging)
                {
                    Logger.LogInfo("connecting to " + connectMessage);
                }

                int port;
                hostname = GetHostAndPort(hostname, out port);

                // more logging
                if (_scanLog2 != null)
                {
                    _scanLog2.AppendLine("Connecting to " + hostname + " for data " + data);
                }

                if (_useHttp)
                {
                    // The timeout is converted to milliseconds, so 5 seconds becomes 5000.
                    using (var client2 = ConnectionAbstractionFactory.CreateWebBasic(miner, timeoutSeconds * 1000, null))
                    {
                        result.Data = client2.DownloadString("http://" + hostname + ":" + port.ToString() + data);
                    }
                }
                else //the more standard socket approach
                {
                    // result is passed by ref, so Send fills in Data and the flags itself.
                    client.Send(miner, hostname, port, data, timeoutSeconds, _readOnce, _readUntilNewline, ref result);
                }

                // Removes only trailing NUL characters. NUL characters inside the response are
                // kept.
                if (!string.IsNullOrEmpty(result.Data))
                {
                    //Trim trailing null characters from the response.
                    result.Data = result.Data.TrimEnd('\0');
                }
                
                // more logging
                if (_scanLog2 != null)
                {
                    _scanLog2.AppendLine("Successful connection " + result.ConnectionSuccessful);
                    if (result.Data == null)
                    {
                        _scanLog2.AppendLine("No data because result.Data is null");
                    }
                    else if (result.Data.Length == 0)
                    {
                        _scanLog2.AppendLine("No data because result.Data is empty");
                    }
                    else
                    {
                        _scanLog2.AppendLine("Return byte count: " + result.Data.Length);
                    }
                }

                var elapsed = DateTime.UtcNow - start;
                // Convert.ToInt32 rounds the fractional milliseconds to the nearest whole number.
                int elapsedValue = Convert.ToInt32(elapsed.TotalMilliseconds);

                if (_settingsProvider.ApiUseLogging)
                {
                    string logMessage = "C api duration ms " + elapsedValue.ToString() + " from ";
                    // Responses slower than 2.5 seconds also log the host and request text on
                    // their own line.
                    if (elapsedValue > 2500)
                    {
                        logMessage += connectMessage + Environment.NewLine; //better formatting when elapsed time is very slow and user has logging on
                    }

                    // The response is passed through MakeTextShorterWithDots with 4096 before
                    // logging, so long payloads do not flood the log.
                    Logger.LogInfo2(logMessage + StringHelper.MakeTextShorterWithDots(result.Data, 4096, true));
                }
            }
            catch (Exception ex)
            {
                result.IsFailure = true;

                if (_scanLog2 != null)
                {
                    _scanLog2.AppendLine("Exception " + ex.Message);
                }

                // An exception thrown after data has arrived, for example during logging, is
                // swallowed. The data is then still returned, even though IsFailure is set.
                if (string.IsNullOrEmpty(result.Data))
                { //If connection failed then log it like this (but not if there is a response)
                    if (_settingsProvider.ApiUseLogging)
                    {
                        var elapsed = DateTime.UtcNow - start;
                        var elapsedValue = Convert.ToInt32(elapsed.TotalMilliseconds);
                        _scanLog.Log($"api failure duration ms {hostname} {elapsedValue} {data}{Environment.NewLine}{ex.Message}", LogLevel.Error);
                    }
                    
                    if (throwException)
                    {
                        // A bare throw keeps the original stack trace. It also skips the retries
                        // in ExecuteRequest, because the exception leaves that method too.
                        throw;
                    }
                }
            }
            
            return result;
        }
    }

    
    /// <summary>
    /// Carries the outcome between client.Send, connect and ExecuteRequest. IsFailure drives the
    /// retries, and ConnectionSuccessful is only read here for diagnostics.
    /// </summary>
    public class SocketConnectionResult
    {
        public string Data { get; set; }
        public bool ConnectionSuccessful { get; set; }
        public bool IsFailure { get; set; }
    }
}
