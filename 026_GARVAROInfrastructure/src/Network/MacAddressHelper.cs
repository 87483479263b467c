/*
 * Picks as the primary MAC the address of the up, non-loopback interface that has moved the most
 * bytes, sent plus received. The result is PhysicalAddress text, or null when nothing qualifies or
 * an exception occurs.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace GARVARO.Infrastructure.Network
{
    public class MacAddressHelper
    {
        public MacAddressHelper()
        {
        }

        static int _errorCount = 0;

        /// <summary>
        /// Gets the primary MAC address for this system.
        /// </summary>
        /// <returns>String representing the bytes of the MAC address in upper case.</returns>
        public static string GetPrimary()
        {
            string macAddress = null;

            try
            {
                var macIdMap = new Dictionary<string, long>();

                // ignore 'Down' adapters along other types that are obviously unusable.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string mac = nic.GetPhysicalAddress()
                                    .ToString();

                    if (nic.OperationalStatus == OperationalStatus.Up &&
                            nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                            !string.IsNullOrEmpty(mac))
                    {
                        // Interfaces that share a MAC overwrite each other, so only the last one's
                        // byte count is kept.
                        macIdMap[mac] =
                            nic.GetIPStatistics()
                                .BytesSent +
                                    nic.GetIPStatistics()
                                        .BytesReceived;
                    }
                }

                long maxBytes = 0;

                foreach (var macToByteCount in macIdMap)
                {
                    // Because the comparison is strict and starts from 0, an interface with no
                    // traffic is never chosen, and on equal counts the first one reached wins.
                    if (macToByteCount.Value > maxBytes)
                    {
                        macAddress = macToByteCount.Key;
                        maxBytes = macToByteCount.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the first ten failures are logged. The counter is static, so it spans all
                // calls.
                if (_errorCount < 10)
                    Logger.LogException(ex, false, "GetPrimary");
                _errorCount++;
            }

            return macAddress;
        }
    }
}
