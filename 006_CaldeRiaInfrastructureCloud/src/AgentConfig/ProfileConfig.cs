using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Crypto;
using System;
using System.IO;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Cloud.AgentConfig {
    /// <summary>
    /// Class which holds the Profile Configuration
    /// </summary>
    public class ProfileConfig : PersistentConfig<ProfileData> {

        /// <summary>
        /// Initializes the specified folder, that can be later used to load the profile.dat from.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        public static void Init(String folderName) {
            // The file name is fixed, so Init must run before any load or save, or FullFilename
            // stays unset for the shared config.
            FullFilename = Path.Combine(folderName, "profile.dat");
            // InitConfig runs after FullFilename is set so it reads profile.dat from the given
            // folder rather than a previous path.
            InitConfig();
        }

        /// <summary>
        /// Saves the miner profile properties to disk.
        /// </summary>
        /// <param name="triggerChangeEvent">if set to <c>true</c> [trigger change event].</param>
        /// <returns></returns>
        public static Boolean Save(Boolean triggerChangeEvent = false) {
            // The change event fires only when the caller asks for it; the default save stays
            // silent.
            return PersistentConfig<ProfileData>.SaveConfig(triggerChangeEvent);
        }
    }

    /// <summary>
    /// Class which holds Profile Information
    /// </summary>
    [Serializable] public class ProfileData {

        /// <summary>
        /// Gets or sets the cloud token.
        /// </summary>
        /// <value>
        /// The cloud token.
        /// </value>
        public String CloudToken { get; set; }

        /// <summary>
        /// Gets or sets the cloud identifier.
        /// </summary>
        /// <value>
        /// The cloud identifier.
        /// </value>
        public String CloudId { get; set; }

        /// <summary>
        /// Gets or sets the plain key.
        /// </summary>
        /// <value>
        /// The plain key.
        /// </value>
        [XmlIgnore] public String PlainCloudToken {
            get {
                // CloudToken holds the encrypted form; this getter decrypts on every read and
                // keeps no plain copy.
                return SimpleAES.Decrypt(CloudToken);
            }
            set {
                // Setting the plain token rewrites CloudToken, so only the encrypted value is
                // serialized; XmlIgnore keeps the plain form out of the file.
                CloudToken = SimpleAES.Encrypt(value);
            }
        }

        /// <summary>
        /// Determines whether this instance is cloud connected.
        /// </summary>
        /// <returns></returns>
        public Boolean IsCloudConnected() {
            // Connection depends only on CloudId; a stored token with an empty or null id still
            // counts as disconnected.
            return !String.IsNullOrEmpty(CloudId);
        }
    }
}
