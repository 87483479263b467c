using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace GARVARO.Infrastructure.Network
{
    /// <summary>
    /// The IPv4 address of the primary adapter: the busiest one that is up and not the loopback, as
    /// MacAddressHelper picks it.
    /// </summary>
    public static class PrimaryIpHelper
    {
        public class PrimaryIp
        {
            public string Ip { get; set; }
        }

        public static PrimaryIp GetPrimaryIp()
        {
            PrimaryIp result = new PrimaryIp();
            long maxBytes = -1;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                        continue;
                    long bytes = 0;
                    try
                    {
                        IPInterfaceStatistics statistics = nic.GetIPStatistics();
                        bytes = statistics.BytesSent + statistics.BytesReceived;
                    }
                    catch (System.NotImplementedException)
                    {
                        // Mono has no interface statistics on Linux: the first adapter up is taken.
                    }
                    if (bytes > maxBytes)
                    {
                        maxBytes = bytes;
                        result.Ip = address.Address.ToString();
                    }
                    break;
                }
            }
            return result;
        }
    }
}
