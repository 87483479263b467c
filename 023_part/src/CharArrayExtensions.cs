using System.Collections.Generic;

/// <summary>
/// This class provides extention methods
/// </summary>
public static class CharArrayExtensions
{
    /// <summary>
    /// Returns a subset of the <see cref="System.Char"/> array
    /// </summary>
    /// <param name="ca">The <see cref="System.Char"/> array to get subset from</param>
    /// <param name="start">The zero based start index inclusive</param>
    /// <param name="end">The zero based end index exclusive</param>
    /// <returns>The subset array of the <see cref="System.Char"/> array</returns>
    public static char[] Slice(this char[] ca, int start, int end)
    {
        // start >= end gives an empty array without reading ca, even if null; indices outside ca
        // throw.
        List<char> chars = new List<char>();
        for (int i = start; i < end; i++)
            chars.Add(ca[i]);
        return chars.ToArray();
    }
}
