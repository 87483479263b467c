namespace BriraRex.IntelliCom.Messaging
{
    /// <summary>
    /// Kind of a message: a command expects a reply with the same message ID, an event does not.
    /// </summary>
    public enum MessageType
    {
        Command = 1,
        Reply = 2,
        Event = 3
    }
}
