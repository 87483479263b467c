namespace Rebex.IO
{
    /// <summary>
    /// Determines how the file-set match mode selects files. See <see cref="!:Rebex.IO.FileSystemProvider.GetFiles()" />.
    /// </summary>
    public enum FileSetMatchMode
    {
        /// <summary>Match files selects files only.</summary>
        MatchFile = 1,

        /// <summary>Match files selects directory only.</summary>
        MatchDirectory = 2,

        /// <summary>Traverse directory selects directory and all subdirectories (linked directory are skipped).</summary>
        TraverseDirectory = 3,
    }
}
