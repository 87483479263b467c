namespace Rebex.IO
{
    /// <summary>
    /// Specifies the traversing progress states that are reported by
    /// <see cref="P:Rebex.IO.TransferContext.TraverseProgressHandler" />.
    /// </summary>
    public enum TraversingState
    {
        /// <summary>
        /// Traversing started because of hierarchy traversing was explicitly specified
        /// or because the one of the dependent resources was needed.
        /// THIS STATE is EXPERIMENTAL and may be changed in future versions.
        /// </summary>
        HierarchyRetrieving = 1,

        /// <summary>Retrieving of a directory hierarchy has been completed.</summary>
        HierarchyRetrieved = 2,

        /// <summary>Directory content is being retrieved.</summary>
        DirectoryRetrieving = 3,

        /// <summary>Retrieving of a directory content has been completed.</summary>
        DirectoryRetrieved = 4,
    }
}
