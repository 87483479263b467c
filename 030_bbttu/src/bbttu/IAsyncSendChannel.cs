/*
 * Send side of a channel: asynchronous send from a byte segment, a separate send shutdown, plus
 * close and dispose.
 */
using System;
using System.Threading.Tasks;

namespace bbttu;

interface IAsyncSendChannel : uabmv, IDisposable, IAsyncClosable
{
    Task<int> SendAsync(ArraySegment<byte> segment);
    Task ShutdownSendAsync();
}
