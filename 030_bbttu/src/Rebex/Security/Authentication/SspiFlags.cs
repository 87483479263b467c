namespace Rebex.Security.Authentication
{
    /// <summary>
    /// Flags that indicate the attributes required by the caller. All combinations of these flags are supported.
    /// </summary>
    /// <remarks>
    /// This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination
    /// of its member values.
    /// </remarks>
    [System.Flags]
    public enum SspiRequirements
    {
        /// <summary>
        /// Server applications act on behalf of the client.
        /// </summary>
        Delegation = 1,

        /// <summary>
        /// Both the client and server must authenticate their identities.
        /// </summary>
        MutualAuthentication = 2,

        /// <summary>
        /// Encrypt messages being passed.
        /// </summary>
        Confidentiality = 16, // 0x00000010

        /// <summary>
        /// The security context will not handle formatting messages.
        /// </summary>
        Connection = 2048, // 0x00000800

        /// <summary>
        /// Detect modified messages that have been passed.
        /// </summary>
        Integrity = 65536, // 0x00010000
    }

    /// <summary>
    /// Specifies the data representation to use.
    /// </summary>
    public enum SspiDataRepresentation
    {
        /// <summary>
        /// Use Native data representation.
        /// </summary>
        Native = 16, // 0x00000010

        /// <summary>
        /// Use Network data representation.
        /// </summary>
        Network = 0,
    }

    /// <summary>
    /// Flags that indicate how the local credential will be accessed (read, write or read-write).
    /// </summary>
    /// <remarks>
    /// This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination
    /// of its member values.
    /// </remarks>
    [System.Flags]
    public enum SspiCredentialUsage
    {
        /// <summary>The server uses the credential.</summary>
        Inbound = 1,

        /// <summary>The client uses the credential.</summary>
        Outbound = 2,
    }
}
