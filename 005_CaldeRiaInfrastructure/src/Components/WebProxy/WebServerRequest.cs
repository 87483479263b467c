/*
 * Sends raw bytes to a host and port over a new IPv4 TCP connection, reads everything the peer
 * sends until the stream ends, and returns those bytes. The connect is bounded by timeoutSeconds
 * and each read by a fixed receive timeout. After the exchange it logs the elapsed time, the first
 * line of the request, the reply length, and whether the request text names a particular host.
 */
using GARVARO.Infrastructure;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace CaldeRia.Infrastructure.Components.WebProxy
{
    public class WebServerRequest
    {
        public static byte[] SendWebRequest(string hostname, int port, byte[] requestData, int timeoutSeconds = 10)
        {
            // Stays empty when the connect does not finish in time, so the caller gets a
            // zero-length array and the log still runs.
            var result = new byte[0];

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            using (var tcp = new TcpClient(AddressFamily.InterNetwork))
            {
                // Specifying the Timeout of the Socket,
                tcp.ReceiveTimeout = 13 * 1000;

                // Connect to the remote host
                var asyncResult = tcp.BeginConnect(hostname, port, null, null);
                var waitHandle  = asyncResult.AsyncWaitHandle;

                // The following line will wait for 'timeoutSeconds' seconds for a response.
                if (waitHandle.WaitOne(TimeSpan.FromSeconds(timeoutSeconds)))
                {
                    // EndConnect rethrows any error from the connect, such as a refused
                    // connection, out of this method.
                    tcp.EndConnect(asyncResult);

                    using (var netStream = tcp.GetStream())
                    {
                        using (var reader = new StreamReader(netStream))
                        {
                            using (var requestStream = netStream)
                            {
                                requestStream.Write(requestData, 0, requestData.Length);
                                requestStream.Flush();

                                using (var ms = new MemoryStream())
                                {
                                    // CopyTo keeps reading until the remote side closes the
                                    // stream; a single read waiting longer than ReceiveTimeout
                                    // raises an IOException instead.
                                    reader.BaseStream.CopyTo(ms);
                                    result = ms.ToArray();
                                }

                                tcp.Close();
                            }
                        }
                    }
                }
            }

            stopwatch.Stop();

            var stringData   = Encoding.ASCII.GetString(requestData);
            var fromResolver = false;

            if (!string.IsNullOrEmpty(stringData))
            {
                // Case-insensitive check on the whole request text, done before stringData is cut
                // down to its first line.
                fromResolver = stringData.ToLower().Contains("api.poolservice.example");

                // Keeps only the first non-empty line for the log, e.g. "GET /x HTTP/1.1\r\nHost:
                // a\r\n\r\n" logs as "GET /x HTTP/1.1".
                var statusLine = stringData.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);

                if (statusLine.Length > 0)
                {
                    stringData = statusLine[0];
                }
            }

            Logger.LogMessage("Return data for: " + stopwatch.ElapsedMilliseconds.ToString() + "ms: " + stringData + " => " + result.Length.ToString() + " Is Resolver: " + fromResolver.ToString());

            return result;
        }
    }
}
