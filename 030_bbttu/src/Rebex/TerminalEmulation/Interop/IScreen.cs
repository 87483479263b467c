/*
 * Drawing surface driven by position and size arguments: resizing, copying, clearing and writing
 * rectangular regions, scrolling, cursor placement and int color pairs.
 */
namespace Rebex.TerminalEmulation.Interop;

public interface IScreen
{
    void Resize(int width, int height);
    void Copy(int sourceLeft, int sourceTop, int targetLeft, int targetTop, int width, int height);
    void Clear(int left, int top, int width, int height);
    void Scroll(int rows);
    void Write(int left, int top, string text);
    void SetCursorPosition(int x, int y, bool visible);
    void SetColor(int foreground, int background);
}
