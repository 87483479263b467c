namespace GARVARO.Infrastructure.Converter
{
    /// <summary> Integers as little-endian bytes, whatever the machine's own order. </summary>
    public static class LittleEndianBitConverter
    {
        public static int ToInt32(byte[] buffer, int index)
        {
            return buffer[index] | buffer[index + 1] << 8 | buffer[index + 2] << 16 | buffer[index + 3] << 24;
        }

        public static void CopyBytes(int value, byte[] buffer, int index)
        {
            for (int i = 0; i < 4; i++) buffer[index + i] = (byte)(value >> (8 * i));
        }
    }
}
