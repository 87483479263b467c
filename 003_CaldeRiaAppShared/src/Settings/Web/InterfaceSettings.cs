/*
 * Versioned settings for the local web server and API and for the cloud link. The cloud password
 * field holds only the encrypted form; CloudPlainPassword is excluded from XML serialization and
 * decrypts on read and encrypts on write through SimpleAES. GetWebAuthenticationMode and
 * SetWebAuthenticationMode read and write the two web authentication flags as a single AuthType.
 */
using CaldeRia.App.Shared.Settings.Cloud;
using CaldeRia.Infrastructure.Components;
using System;
using System.Xml.Serialization;

namespace CaldeRia.App.Shared.Settings.Web
{
    [Serializable]
    public sealed class InterfaceSettings : ConfigVersion
    {
        #region Component interface/Web server

        public int WebServerPort = 17790;
        /// <summary>
        /// The web server, CORS, API, API key and SSL switches all start false, and the key,
        /// thumbprint, user name and password all start empty.
        /// </summary>
        public bool WebServerEnabled;
        public bool WebAuthentication;
        public bool WebAuthenticationWithSecurity;
        public bool EnableCors;
        public string ApiKey = string.Empty;
        public bool ApiEnabled;
        public bool ApiKeyEnabled;
        public bool WebServerSsl;
        public string WebServerSslThumb = string.Empty;

        public string WebUsername = string.Empty;
        public string WebPassword = string.Empty;

        #endregion

        #region Cloud

        public CloudState CloudState;
        /// <summary>
        /// CloudSite starts at 1, and CloudLastSendSuccessUtc starts at DateTime.MinValue.
        /// </summary>
        public int CloudSite = 1;
        public string CloudEncryptedPassword = string.Empty;
        public DateTime CloudLastSendSuccessUtc = DateTime.MinValue;
        /// <summary>
        /// Seconds between two uploads of the state to the cloud; the cloud manager waits at least 10.
        /// </summary>
        public int CloudUpdateInterval = 30;
        public CloudAlertSettings CloudAlertSettings = new CloudAlertSettings();

        #endregion

        /// <summary>
        /// Returns the decrypted password by passing the stored cipher text through
        /// SimpleAES.Decrypt.
        /// </summary>
        public string GetCloudEncryptedPassword()
        {
            return GARVARO.Infrastructure.Crypto.SimpleAES.Decrypt(CloudEncryptedPassword);
        }

        /// <summary>
        /// Encrypts the given plain password and stores only the encrypted result.
        /// </summary>
        public void SetCloudEncryptedPassword(string password)
        {
            this.CloudEncryptedPassword = GARVARO.Infrastructure.Crypto.SimpleAES.Encrypt(password);
        }

        /// <summary>
        /// The cloud password in plain text; it is stored only encrypted, in CloudEncryptedPassword.
        /// </summary>
        [XmlIgnore]
        public string CloudPlainPassword
        {
            get => GetCloudEncryptedPassword();
            set => SetCloudEncryptedPassword(value);
        }

        public InterfaceSettings Clone()
        {
            // CloudAlertSettings gets its own copy, so alert changes on the clone leave the
            // original's alerts unchanged; the other fields declared here are copied memberwise.
            InterfaceSettings clone = (InterfaceSettings)this.MemberwiseClone();
            clone.CloudAlertSettings = this.CloudAlertSettings.Clone();
            return clone;
        }

        /// <summary>
        /// Maps the two flags to one mode. With WebAuthentication off the result is None, whatever
        /// the second flag holds; with it on, the second flag off gives Basic and both on gives
        /// BasicSecureTokenApi.
        /// </summary>
        public AuthType GetWebAuthenticationMode()
        {
            AuthType authType = AuthType.None;

            if (this.WebAuthentication && !this.WebAuthenticationWithSecurity)
            {
                authType = AuthType.Basic;
            }
            else if (this.WebAuthentication && this.WebAuthenticationWithSecurity)
            {
                authType = AuthType.BasicSecureTokenApi;
            }

            return authType;
        }

        /// <summary>
        /// The inverse of GetWebAuthenticationMode. Any value other than None or Basic sets both
        /// flags, so reading the mode back afterwards returns BasicSecureTokenApi.
        /// </summary>
        public void SetWebAuthenticationMode(AuthType authType)
        {
            switch (authType)
            {
                case AuthType.None:
                    this.WebAuthentication = false;
                    this.WebAuthenticationWithSecurity = false;
                    break;
                case AuthType.Basic:
                    this.WebAuthentication = true;
                    this.WebAuthenticationWithSecurity = false;
                    break;
                default:
                    this.WebAuthentication = true;
                    this.WebAuthenticationWithSecurity = true;
                    break;
            }
        }
    }
}
