/*
 * Notification kinds as single bits from 1 to 4096, so masks combine them. All is int.MaxValue,
 * with every bit but the sign bit set, which includes each member.
 */
namespace bbttu;

enum ShellNotification
{
    Status = 1,

    ClientInfo = 2,

    ServerInfo = 4,

    ChannelReady = 8,

    SizeChanged = 16,

    ActionResult = 32,

    ChannelClosing = 64,

    PromptDetected = 128,

    Warning = 256,

    Error = 512,

    Failure = 1024,

    DataSent = 2048,

    DataReceived = 4096,

    Shell = 15728816,

    Problems = 251658296,

    All = int.MaxValue
}
