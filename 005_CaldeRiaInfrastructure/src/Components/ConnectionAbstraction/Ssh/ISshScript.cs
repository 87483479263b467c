/*
 * Contract for sending commands, raw bytes, text or Ctrl+C over an SSH script channel.
 */
namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh
{
    public interface ISshScript
    {
        string ExecuteAndRead(string cmd, bool readResponse = true);
        void SendData(byte[] data);
        void Send(string str);
        void SendCtrlC();
    }
}
