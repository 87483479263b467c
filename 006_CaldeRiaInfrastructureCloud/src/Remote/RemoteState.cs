/*
 * Gives the two connection states of a remote, Disconnected = 0 and Connected = 1.
 */
namespace CaldeRia.Infrastructure.Cloud.Remote
{
    public enum RemoteState
    {
        Disconnected,
        Connected
    }
}
