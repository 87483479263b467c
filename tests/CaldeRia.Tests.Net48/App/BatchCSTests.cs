using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.ClientServer.Server;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Services.Facades;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using Xunit;
using static CaldeRia.Infrastructure.Constants.IntelliComMinerConstants;
using static CaldeRia.Tests.TestTree;

namespace CaldeRia.Tests.App
{
    public class BatchCSTests
    {
        /// <summary> A host's service as the manager sees it: the password, then batch commands. </summary>
        private class HostService : IntelliServer
        {
            public readonly BlockingCollection<List<int>> Received = new BlockingCollection<List<int>>();
            private readonly string password;

            public HostService(string password) : base(new MessageSerializer())
            {
                this.password = password;
            }

            protected override Task<Message> OnCommand(IChannel channel, Message message)
            {
                if (message.Header.Name == MinerCommands.ConnectService)
                {
                    var ok = message.GetContent<Authentication>().Password == password;
                    return Task.FromResult(Message.CreateReply(message.Header, (object)new ServiceStatus(ok ? ServiceState.Running : ServiceState.AuthFailed)));
                }
                if (message.Header.Name == MinerCommands.BatchMinerCommand)
                {
                    Received.Add(message.GetContent<BatchMinerCommand>().MinerList);
                    return Task.FromResult(Message.CreateReply(message.Header, StatusCode.Ok));
                }
                return base.OnCommand(channel, message);
            }
        }

        private static string Miner(int id, int proxyHostId)
        {
            return "<ExternalMiner><ID>" + id + "</ID><Description>Rig " + id + "</Description><Hostname>10.0.0." + id + "</Hostname><RemoteProxyHostId>" + proxyHostId + "</RemoteProxyHostId></ExternalMiner>";
        }

        private static string Host(int id, int port)
        {
            return "<Host><ID>" + id + "</ID><Description>Proxy " + id + "</Description><Hostname>127.0.0.1:" + port + "</Hostname><IsRemoteProxy>true</IsRemoteProxy></Host>";
        }

        [Fact]
        public void BatchGoesToEachMinersProxyHostWithOnlyItsMinersAndARefusedPasswordSendsNothing()
        {
            int portA = FreePort(), portB = FreePort();
            string dir = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData><MinerSettings><ExternalMinerList>" +
                Miner(1, 2) + Miner(2, 3) + Miner(3, 2) +
                "</ExternalMinerList><HostList>" + Host(2, portA) + Host(3, portB) + "</HostList></MinerSettings>" +
                "<CollectionNextIdentifier><ExternalMinerId>4</ExternalMinerId></CollectionNextIdentifier></ConfigData>");
            ObjectContainer.Reset();
            var hostA = new HostService("pa");
            var hostB = new HostService("pb");
            hostA.Start(IPAddress.Loopback, portA);
            hostB.Start(IPAddress.Loopback, portB);
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                if (ObjectContainer.Get<IAuditManager>() == null)
                    ObjectContainer.AddSingleton<IAuditManager>(new AuditManager(dir));
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners().OrderBy(m => m.ID).ToList();
                miners.ForEach(m => m.UpdateLinkedObjects());
                var hosts = ObjectContainer.Get<IHostCM>();
                hosts.GetById(2).PlainPassword = "pa";
                hosts.GetById(3).PlainPassword = "wrong";
                Assert.Equal(2, miners[0].RemoteProxyHost.ID);

                new BatchCS(new MinerServiceFacade()).RunCommand(miners, new BatchAmfBackupCommand(), new AuditUser(5, "op", AuditSource.Application));

                List<int> sent;
                Assert.True(hostA.Received.TryTake(out sent, TimeSpan.FromSeconds(20)));
                Assert.Equal(new[] { 1, 3 }, sent);
                // Host B refused the password, so it got nothing.
                Thread.Sleep(500);
                Assert.Empty(hostB.Received);
                // Every miner sent to is audited for the user.
                var audited = ((IAuditCS)ObjectContainer.Get<IAuditManager>()).GetAudit(new AuditFilter { UserId = 5, Category = AuditCategory.Miner, Source = AuditSource.Unknown, Limit = 10 }).Result;
                Assert.Equal(new[] { 1, 2, 3 }, audited.Select(a => a.MinerId).OrderBy(i => i));
                Assert.All(audited, a => Assert.Equal(AuditAction.ExecuteRemoteCommand, a.Action));
            }
            finally
            {
                hostA.Stop();
                hostB.Stop();
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
