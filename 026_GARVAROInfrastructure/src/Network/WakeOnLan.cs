/*
 * Sends a Wake-on-LAN magic packet by UDP broadcast. The MAC text is stripped of both delimiters
 * and must leave 12 hex characters; a broadcast-enabled client connected to the given address then
 * sends the packet. Any failure, including a bad hex digit or an unparsable broadcast address, is
 * logged rather than thrown, and the client is closed whenever it was created.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using GARVARO.Infrastructure;

namespace GARVARO.Infrastructure.Network
{
    public class WakeOnLan
    {
        static readonly string MAC_DELIMITER = ResourceStrings.GetString(-280873338);
        static readonly string WAKE_ON_LAN_DELIMITER = ResourceStrings.GetString(-280874285);

        public WakeOnLan()
        {
        }

        private sealed class BroadcastClient : UdpClient
        {
            public void EnableBroadcast()
            {
                // Active is true only once Connect has run, so this must be called after Connect
                // or the broadcast option is never set.
                if (Active)
                {
                    Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                }
            }

        }

        public void Wake(string macAddress, string broadcastIp)
        {
            BroadcastClient client = null;
            try
            {
                if (string.IsNullOrEmpty(macAddress))
                {
                    Logger.LogWarning("WakeOnLan: mac is empty");
                    return;
                }

                macAddress = macAddress.Replace(WAKE_ON_LAN_DELIMITER, string.Empty).Replace(MAC_DELIMITER, string.Empty).Trim();

                if (macAddress.Length != 12)
                {
                    Logger.LogWarning("WakeOnLan: wrong mac format, length:" + macAddress);
                    return;
                }

                Logger.LogMessage("Sending WakeOnLan packet to mac:" + macAddress + " bip:" + broadcastIp);

                client = new BroadcastClient();
                client.Connect(IPAddress.Parse(broadcastIp), 12287);
                client.EnableBroadcast();

                //preparation of magic packet: FF FF FF FF FF FF plus MAC address x 16
                //replicate MAC 16 times
                int p = 0;
                //fill first 6 with 0xff
                byte[] packet = new byte[1024];

                // The layout is 6 bytes of 0xFF followed by 16 copies of the 6 MAC bytes, which
                // makes 6 + 96 = 102 bytes. The rest of the 1024-byte buffer stays zero and is
                // sent as well.
                for (int i = 0; i < 6; i++)
                {
                    packet[p++] = 0xff;
                }

                for (int i = 0; i < 16; i++)
                {
                    int j = 0;
                    // Each pass reads the hex pairs at offsets 0, 2, … 10 of the MAC text, so
                    // "AABBCCDDEEFF" yields the bytes 0xAA through 0xFF.
                    while (j < 6)
                    {
                        //convert hex string pairs into single int bytes
                        packet[p++] = byte.Parse(macAddress.Substring(j * 2, 2), NumberStyles.HexNumber);
                        j++;
                    }
                }

                client.Send(packet, 1024);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Sending to mac:" + macAddress);
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }
        }
    }
}
