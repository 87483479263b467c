/*
 * Host callbacks for disconnection, data, actions and screen changes. GetScreenSize can update
 * columns and rows by ref and returns a CursorStyle.
 */
using Rebex.TerminalEmulation;

#pragma warning disable 1591
namespace bbttu;

interface ITerminalHost
{
    void OnDisconnected();
    void OnDataReceived();
    void OnActionRequested(ActionRequestEventArgs e);
    void OnScreenChanged();
    void GetScreenSize(ref int columns, ref int rows, bool oversized, out CursorStyle cursorStyle);
}
