using System.Threading.Tasks;
using bbttu;
using Xunit;

namespace CaldeRia.Tests.SecureShell
{
    /// <summary>
    /// The buffer the SSH channel reads its received data through.
    /// </summary>
    public class ChannelBufferTests
    {
        [Fact]
        public async Task AnAsyncReadHasTakenItsItemsOutWhenItsTaskEnds()
        {
            var buffer = new CircularBuffer<byte>(16);
            buffer.Commit(4);

            int read = await buffer.ReadAsync(async data => { await Task.Delay(50); return 3; });

            Assert.Equal(3, read);
            Assert.Equal(1, buffer.Count);
        }
    }
}
