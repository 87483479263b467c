using System;

namespace CaldeRia.Infrastructure.Cloud.Auth {

    /// <summary>
    /// Class which holds a Token
    /// </summary>
    public class TokenModel {

        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        /// <value>
        /// The access token.
        /// </value>
        public string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the type of the token.
        /// </summary>
        /// <value>
        /// The type of the token.
        /// </value>
        public string TokenType { get; set; }

        /// <summary>
        /// Gets or sets the expires in.
        /// </summary>
        /// <value>
        /// The expires in.
        /// </value>
        public DateTime? ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>
        /// The refresh token.
        /// </value>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the cloud identifier.
        /// </summary>
        /// <value>
        /// The cloud identifier.
        /// </value>
        public string CloudId { get; set; }

        /// <summary>
        /// Checks the validity.
        /// </summary>
        /// <returns></returns>
        public Boolean IsValid() {
            // A token counts as valid only when both the access token and the cloud id are
            // non-empty; expiry and refresh token are not checked here.
            return !String.IsNullOrEmpty(AccessToken) && !String.IsNullOrEmpty(CloudId);
        }
    }
}
