/*
 * Writes cell characters from bytes and sets foreground and blinking attributes. BeginForeground
 * returns an ICellWriter, so calls can chain.
 */
namespace bbttu;

interface ICellWriter
{
    void SetForeground(txldd foreground, bool setReadOnly, int basicColorIndex);

    ICellWriter BeginForeground(txldd foreground, bool setReadOnly, int basicColorIndex);

    void WriteCharacters(byte[] characters, int index, int length);

    void EndCell();

    void SetBlinkingText(DerEncoder blinkingText);
}
