using BriraRex.IntelliCom.Messaging;

namespace CaldeRia.App.Shared.ClientServer.DtoMappers
{
    /// <summary>
    /// A server's answer to a change as the save result the screens show.
    /// </summary>
    public static class SaveResultMapper
    {
        public static SaveResult ToSaveResult(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.Ok:
                    return SaveResult.Ok;
                case StatusCode.Unauthorized:
                    return SaveResult.PermissionError;
                default:
                    return SaveResult.Error;
            }
        }
    }
}
