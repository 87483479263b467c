namespace BriraRex.IntelliCom.Channel
{
    public class WebSocketConstants
    {
        /// <summary>
        /// Used as both the receive and send buffer size, in bytes (65536).
        /// </summary>
        public const int
            MaxReceiveBuffer = 1024 * 64; // Receive Message must have buffer to store fragments
        public const int KeepAliveSeconds = 50;             // Websocket Keep Alive seconds (obsolete)
    }
}
