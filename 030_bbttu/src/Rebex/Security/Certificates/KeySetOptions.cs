namespace Rebex.Security.Certificates
{
    /// <summary>Defines user certificate key set formatting options.</summary>
    /// <remarks>This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination of its member values.</remarks>
    [System.Flags]
    public enum KeySetOptions
    {
        /// <summary>Enables the user to export the key.</summary>
        Exportable = 1,

        /// <summary>Forces the user to enter a password.</summary>
        UserProtected = 2,

        /// <summary>
        /// A certificate has been added to the machine store using the Enroll method.
        /// The key associated with the certificate is stored in the local machine store rather than in the user store.
        /// </summary>
        MachineKeySet = 32, // 0x00000020

        /// <summary>Private keys will be saved in the user store.</summary>
        UserKeySet = 4096, // 0x00001000

        /// <summary>
        /// The private key to be imported should persist after the X509Certificate2 object has been closed.
        /// If this flag is not specified, this key is destroyed when the X509Certificate2 object is closed.
        /// </summary>
        PersistKeySet = 32768, // 0x00008000
        /// <summary>
        /// AlwaysCng and PreferCng have no summary. Their bits, 0x200 and 0x100, overlap no other
        /// member, so either can be combined with the other flags.
        /// </summary>
        AlwaysCng = 512, // 0x00000200
        /// <summary>
        /// The enum itself does not stop both Cng bits being set together. Which one applies is
        /// left to the code that reads the value.
        /// </summary>
        PreferCng = 256, // 0x00000100
    }
}
