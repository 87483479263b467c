using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace GARVARO.Infrastructure.Utils
{
    public static class NetHelper
    {
        /// <summary> The host without a trailing ":port". </summary>
        public static string RemovePortPart(string hostname)
        {
            int index = GetPortIndex(hostname);
            return index < 0 ? hostname : hostname.Substring(0, index);
        }

        /// <summary> The port after the host, or 0 when there is none. </summary>
        public static int GetPortPart(string hostname)
        {
            int index = GetPortIndex(hostname);
            return index < 0 ? 0 : int.Parse(hostname.Substring(index + 1));
        }

        private static int GetPortIndex(string hostname)
        {
            if (string.IsNullOrEmpty(hostname)) return -1;
            int index = hostname.LastIndexOf(':');
            if (index < 0 || index == hostname.Length - 1) return -1;
            return hostname.Substring(index + 1).All(char.IsDigit) ? index : -1;
        }

        /// <summary> Drops the port when it is the given default one. </summary>
        public static string RemoveAnyDefaultPort(string hostname, int defaultPort)
        {
            if (hostname != null && GetPortIndex(hostname) >= 0 && GetPortPart(hostname) == defaultPort)
                return RemovePortPart(hostname);
            return hostname;
        }

        public static bool PingHost(string hostname, int timeoutMs)
        {
            try
            {
                using (var ping = new Ping())
                {
                    return ping.Send(hostname, timeoutMs).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary> "ip:port" for every address from start to end and every port from startPort to endPort. </summary>
        public static List<string> GetIpAddressList(string startAddress, string endAddress, int startPort, int endPort)
        {
            var result = new List<string>();
            uint first = ToNumber(IPAddress.Parse(startAddress));
            uint last = ToNumber(IPAddress.Parse(endAddress));
            for (ulong ip = first; ip <= last; ip++)
            {
                byte[] bytes = BitConverter.GetBytes((uint)ip);
                Array.Reverse(bytes);
                string address = new IPAddress(bytes).ToString();
                for (int port = startPort; port <= Math.Max(startPort, endPort); port++)
                    result.Add(address + ":" + port);
            }
            return result;
        }

        private static uint ToNumber(IPAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        public static string GetHttpBasicAuthValue(string username, string password)
        {
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
        }

        /// <summary> The hardware address as 12 upper-case hex digits, separators removed. </summary>
        public static string NormalizeMacAddress(string macAddress)
        {
            if (macAddress == null) return null;
            return new string(macAddress.Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant();
        }

        public static int CompareMacAddress(string first, string second)
        {
            return string.CompareOrdinal(NormalizeMacAddress(first), NormalizeMacAddress(second));
        }
    }
}
