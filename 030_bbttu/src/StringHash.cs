/// <summary>
/// Computes a 32-bit FNV-1a hash over a string's UTF-16 chars; null yields 0.
/// </summary>
internal sealed class StringHash
{
    internal static uint Compute(string value) {
        uint v = 0;
        if (value == null) return v;
        v = 2166136261;
        foreach (char z in value) v = (z ^ v) * 16777619;
        return v;
    }
}
