using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GARVARO.Infrastructure.Network;
using Xunit;

namespace CaldeRia.Tests.Scan
{
    public class WakeOnLanTests
    {
        [Fact]
        public void MagicPacketsReachTheBroadcastAddressAndABadMacSendsNothing()
        {
            // The broadcast address points at this machine; the packet goes to the code's port.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 12287)))
            {
                listener.Client.ReceiveTimeout = 3000;
                var wol = new WakeOnLan();
                wol.Wake("0A1B2C3D4E5F", "127.0.0.1");
                wol.Wake("021122334455", "127.0.0.1");
                wol.Wake("0A1B2C", "127.0.0.1");

                var from = new IPEndPoint(IPAddress.Any, 0);
                foreach (var mac in new[] { new byte[] { 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F }, new byte[] { 0x02, 0x11, 0x22, 0x33, 0x44, 0x55 } })
                {
                    byte[] packet = listener.Receive(ref from);
                    Assert.Equal(1024, packet.Length);
                    Assert.All(packet.Take(6), b => Assert.Equal(0xFF, b));
                    for (int i = 0; i < 16; i++)
                        Assert.Equal(mac, packet.Skip(6 + i * 6).Take(6).ToArray());
                    Assert.All(packet.Skip(102), b => Assert.Equal(0, b));
                }

                // The short address is refused: nothing more arrives.
                listener.Client.ReceiveTimeout = 500;
                Assert.Throws<SocketException>(() => listener.Receive(ref from));
            }
        }
    }
}
