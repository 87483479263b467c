/*
 * Connection lifecycle from Disconnected, the default 0, through Connecting to Connected.
 */
namespace bbttu;

enum ConnectionState
{
    Disconnected = 0,
    Connecting = 1,
    Connected = 2
}
