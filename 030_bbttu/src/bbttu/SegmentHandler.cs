/*
 * Synchronous callback that takes an ArraySegment of T and returns an int count.
 */
using System;

namespace bbttu;

delegate int SegmentHandler<T>(ArraySegment<T> segment);
