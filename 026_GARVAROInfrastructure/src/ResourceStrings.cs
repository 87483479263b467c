namespace GARVARO.Infrastructure
{
    /// <summary>
    /// Lookup of this assembly's hidden strings; their table is not in the tree, so it gives the id
    /// as text.
    /// </summary>
    internal static class ResourceStrings
    {
        public static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
