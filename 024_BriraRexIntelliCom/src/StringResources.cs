namespace BriraRex.IntelliCom
{
    /// <summary>
    /// Lookup of the library's hidden strings; the table is not part of the sources, so the id is
    /// returned as text.
    /// </summary>
    internal static class StringResources
    {
        public static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
