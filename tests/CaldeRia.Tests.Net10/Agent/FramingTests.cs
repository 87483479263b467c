using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BriraRex.IntelliCom.Channel;
using BriraRex.IntelliCom.Messaging;
using Xunit;

namespace CaldeRia.Tests.Agent
{
    public class FramingTests
    {
        /// <summary>
        /// Hands the bytes given to it to the reader in chunks of a fixed size, then reports the
        /// connection closed.
        /// </summary>
        private class ChunkedTransport : ITransport
        {
            private readonly byte[] data;
            private readonly int chunk;
            private int position;

            public ChunkedTransport(byte[] data, int chunk)
            {
                this.data = data;
                this.chunk = chunk;
            }

            public void Close() { }

            public Task SendAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => Task.CompletedTask;

            public Task SendAsync(byte[] buffer, CancellationToken cancellationToken) => Task.CompletedTask;

            public Task<int> ReadAsync(byte[] buffer, int offset, int count)
            {
                int n = Math.Min(Math.Min(chunk, count), data.Length - position);
                Array.Copy(data, position, buffer, offset, n);
                position += n;
                return Task.FromResult(n);
            }
        }

        [Theory]
        [InlineData(5)]
        [InlineData(1 << 20)]
        public async Task FramesSplitOrJoinedInReadsArriveWholeAndInOrder(int chunk)
        {
            var serializer = new MessageSerializer();
            var big = string.Concat(Enumerable.Range(0, 3000).Select(i => "line " + i + "\n"));
            var sent = new[] { "first", big, "" };
            var stream = sent.SelectMany(s => serializer.SerializeMessage(Message.CreateEvent("Text", s))).ToArray();
            Assert.True(stream.Length < Encoding.UTF8.GetByteCount(big), "the large message is sent compressed");

            var received = new BlockingCollection<string>();
            var channel = new ChannelHandler(1, "test", serializer, new ChannelTimeouts { PingInterval = 0 });
            channel.OnEvent += (s, e) => received.Add(e.Message.GetContent<string>() ?? "");
            await channel.TransportConnected(new ChunkedTransport(stream, chunk));

            var got = new List<string>();
            for (int i = 0; i < sent.Length; i++)
            {
                Assert.True(received.TryTake(out var text, 5000));
                got.Add(text);
            }
            Assert.Equal(sent, got);
        }

        [Fact]
        public async Task FrameWithEmptyContentClosesTheChannel()
        {
            var closed = false;
            var channel = new ChannelHandler(2, "test", new MessageSerializer(), new ChannelTimeouts { PingInterval = 0 });
            channel.OnClose += (s, c) => closed = true;
            channel.OnEvent += (s, e) => Assert.Fail("no message expected");
            await channel.TransportConnected(new ChunkedTransport(new byte[16], 16));
            Assert.True(closed);
        }
    }
}
