namespace Rebex.IO
{
    /// <summary>Determines the type of link.</summary>
    public enum LinkType
    {
        /// <summary>Symbolic link.</summary>
        Symbolic,

        /// <summary>Hard link (also known as junction).</summary>
        Hard,
    }
}
