/*
 * Signature for an asynchronous write from an ArraySegment of T that completes with an int count.
 */
using System;
using System.Threading.Tasks;

namespace bbttu;

delegate Task<int> AsyncSegmentWriter<T>(ArraySegment<T> segment);
