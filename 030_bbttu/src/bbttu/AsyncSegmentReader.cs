/*
 * Signature for an asynchronous read into an ArraySegment of T that completes with an int count.
 */
using System;
using System.Threading.Tasks;

namespace bbttu;

delegate Task<int> AsyncSegmentReader<T>(ArraySegment<T> segment);
