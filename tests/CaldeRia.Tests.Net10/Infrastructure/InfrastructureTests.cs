using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.ApiSocket;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS21;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.JsonConverters;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.ServiceModel;
using Newtonsoft.Json;
using Xunit;

namespace CaldeRia.Tests.Net10.Infrastructure
{
    public class InfrastructureTests
    {
        private class Settings : IApiSocketSettingsProvider
        {
            public int ApiConnectionTimeout => 5;
            public bool ApiForceLocalhost => false;
            public bool ApiConnectionRetry => true;
            public bool ApiUseLogging => false;
            public string GetHostnameForApi(MinerBase miner) => miner.GetHostnameForApi();
        }

        [Fact]
        public async Task SocketCommandSender_SendsCommandToMinerApiAndReadsReply()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string received = null;

            // cgminer-style API: one JSON command per connection, reply ends in NUL, then close.
            Task miner = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[1024];
                    received = Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                    byte[] reply = Encoding.ASCII.GetBytes("{\"STATUS\":[{\"STATUS\":\"S\"}],\"SUMMARY\":[{\"MHS 5s\":12.5}]}\0");
                    stream.Write(reply, 0, reply.Length);
                }
            });

            var sender = new SocketCommandSender(new Settings(), 4028);
            string result = sender.ExecuteRequest("127.0.0.1:" + port, "{\"command\":\"summary\"}");
            await miner;
            listener.Stop();

            Assert.Equal("{\"command\":\"summary\"}", received);
            Assert.Equal("{\"STATUS\":[{\"STATUS\":\"S\"}],\"SUMMARY\":[{\"MHS 5s\":12.5}]}", result);
        }

        [Fact]
        public void SocketCommandSender_NoMinerListening_GivesNull()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var sender = new SocketCommandSender(new Settings(), port);
            Assert.Null(sender.ExecuteRequest("127.0.0.1", "{\"command\":\"summary\"}", false, 1));
        }

        [Fact]
        public void VariableReplacer_ReplacesMinerTokens()
        {
            var miner = new ExternalMiner { Hostname = "192.168.1.7", Description = "rig", ID = 12, MacAddress = "00:1A:2B:3C:4D:5E" };

            string result = Singleton<VariableReplacer>.Instance.ForMiner("%Name%-%MinerId%-%MyHostnameD0%-%MyHostnameD1C%-%MyAddress5%", miner);

            Assert.Equal("rig-12-7-001-5E", result);
        }

        private class Provider : ChannelProviderBase
        {
            public Provider() : base(1000, "host") { }

            public int Request(Func<IDisposable, int> call) => MakeServiceRequest(call, true);
        }

        [Fact]
        public void ChannelProvider_ServiceFault_IsPassedOn_WithoutRunningTheCallAgain()
        {
            var calls = 0;

            Assert.Throws<FaultException>(() => new Provider().Request(c => { calls++; throw new FaultException("rejected"); }));
            Assert.Equal(1, calls);
        }

        [Fact]
        public void AmfProfiles_S21hPresetPowerRisesWithHashrate()
        {
            var powers = new AmfProfileWrapperS21h().GetMiningProfileList().Select(p => p.AsicBoostPowerOn).ToList();

            Assert.Equal(powers.OrderBy(p => p), powers);
        }
    }
}
