namespace BriraRex.IntelliCom.Messaging
{
    /// <summary>
    /// Result of an exchange, carried in CommunicationResult. The values follow the HTTP status
    /// codes where one fits; they travel as numbers and must not be renumbered.
    /// </summary>
    public enum StatusCode
    {
        Ok = 200,
        Unauthorized = 401,
        InternalServerError = 500,
        NotImplemented = 501,
        ServiceUnavailable = 503,
        Failure = 600,
        SerializeError = 601
    }
}
