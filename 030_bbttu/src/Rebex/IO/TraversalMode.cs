namespace Rebex.IO
{
    /// <summary>Determines how <c>Traverse()</c> method work.</summary>
    public enum TraversalMode
    {
        /// <summary>
        /// Search for items in all subdirectories using selection criteria.
        /// </summary>
        Recursive,

        /// <summary>Traverse current directory only.</summary>
        NonRecursive,

        /// <summary>
        /// Search in deepest directory first. All items are tested against selection criteria
        /// (<c>SearchMask</c>.) Directory content is ommited if test fails.
        /// </summary>
        MatchFilesShallow,

        /// <summary>
        /// Search in deepest directory first. All items are tested against selection criteria
        /// (<c>SearchMask</c>.) Directory content is processed even if test fails.
        /// </summary>
        MatchFilesDeep,
    }
}
