namespace BriraRex.IntelliCom.Channel
{
    /// <summary>
    /// State of a client's link to its server.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }
}
