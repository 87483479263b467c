/*
 * Output sink with ready and enabled flags, text and byte writes, a channel number setting and
 * Close.
 */
namespace bbttu;

interface IChannelOutput
{
    bool IsReady { get; }
    bool IsEnabled { get; }
    void WriteLine(string message);
    void Write(byte[] buffer, int offset, int count);
    void SetChannel(int channel);
    void Close();
}
