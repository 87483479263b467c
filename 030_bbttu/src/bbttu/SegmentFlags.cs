/*
 * Flag bits of a TCP-style segment. Values 0x01 to 0x80 follow the TCP header order from FIN to
 * CWR, fit in one byte and combine by OR, as Synchronize | Acknowledge = 0x12.
 */
using System;

#pragma warning disable 1591
namespace bbttu;

[Flags]
enum SegmentFlags
{
    CongestionWindowReduced = 0x80,

    EchoCongestion = 0x40,

    Urgent = 0x20,

    Acknowledge = 0x10,

    Push = 0x08,

    Reset = 0x04,

    Synchronize = 0x02,

    Finish = 0x01,

    Extended = 0x8000,
}
