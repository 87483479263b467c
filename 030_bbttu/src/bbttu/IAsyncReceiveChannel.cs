/*
 * Receive side of a channel: asynchronous receive into a byte segment, plus close and dispose.
 */
using System;
using System.Threading.Tasks;

namespace bbttu;

interface IAsyncReceiveChannel : uabmv, IDisposable, IAsyncClosable
{
    Task<int> ReceiveAsync(ArraySegment<byte> segment);
}
