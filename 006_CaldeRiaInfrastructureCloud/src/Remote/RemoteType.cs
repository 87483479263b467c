/*
 * Gives two remote kinds; External and Internal alias values 0 and 1.
 */
namespace CaldeRia.Infrastructure.Cloud.Remote
{
    public enum RemoteType
    {
        RemoteASIC = 0,
        RemoteAgent,
        External = RemoteASIC,
        Internal = RemoteAgent
    }
}
