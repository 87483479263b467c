using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.Auth {

    /// <summary>
    /// Class which holds the token infos
    /// </summary>
    public class TokenInfoModel {

        /// <summary>
        /// Gets or sets the claims.
        /// </summary>
        /// <value>
        /// The claims.
        /// </value>
        public List<TokenInfoClaim> Claims { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TokenInfoModel"/> is authenticated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if authenticated; otherwise, <c>false</c>.
        /// </value>
        public Boolean Authenticated { get; set; }
        
        /// <summary>
        /// Gets or sets the expires in.
        /// </summary>
        /// <value>
        /// The expires in.
        /// </value>
        public DateTime? ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets the type of the token.
        /// </summary>
        /// <value>
        /// The type of the token.
        /// </value>
        public String TokenType { get; set; }

        /// <summary>
        /// Class which holds basic info about the claims of a certain token
        /// </summary>
        public class TokenInfoClaim {

            /// <summary>
            /// Gets or sets the claim.
            /// </summary>
            /// <value>
            /// The claim.
            /// </value>
            public String Claim { get; set; }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            /// <value>
            /// The value.
            /// </value>
            public String Value { get; set; }
        }
    }
}
