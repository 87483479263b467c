namespace CaldeRia.Infrastructure.Cloud.Auth {

    /// <summary>
    /// Class which holds a refresh token
    /// </summary>
    public class RefreshTokenModel {

        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>
        /// The refresh token.
        /// </value>
        public string RefreshToken { get; set; }
    }
}
