/*
 * Holds the public, dev and beta release definitions and picks the one a client should use. The
 * choice depends on the client's own version and on whether it opted into dev or beta.
 */
using GARVARO.Infrastructure.Utils;
using System;
using CaldeRia.Infrastructure.Entities.Engines;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public class SoftwareDefinitionOverview
    {
        private SoftwareDefinitionRelease publicVersion = new SoftwareDefinitionRelease();
        private SoftwareDefinitionRelease devVersion = new SoftwareDefinitionRelease();
        private SoftwareDefinitionRelease betaVersion = new SoftwareDefinitionRelease();

        public SoftwareDefinitionOverview()
        {
        }

        public SoftwareDefinitionRelease Public { get { return this.publicVersion; } set { this.publicVersion = value; } }

        public SoftwareDefinitionRelease Dev { get { return this.devVersion; } set { this.devVersion = value; } }

        public SoftwareDefinitionRelease Beta { get { return this.betaVersion; } set { this.betaVersion = value; } }

        /// <summary>
        /// Starts from Public and then considers Beta and Dev in that order. A candidate wins only
        /// if its Version is above the best so far and its RequiresVersion parses and is at most
        /// requireVersion. Example: Public 10, Beta 12 requiring 2.0, Dev 11, client 2.1 with both
        /// flags set. Beta wins, since 12 &gt; 10 and 2.1 &gt;= 2.0. Dev is then rejected because
        /// 11 is not above 12. Public itself is never checked against requireVersion.
        /// </summary>
        public SoftwareDefinitionRelease GetLatestDefinition(Version requireVersion, bool isDev, bool isBeta)
        {
            SoftwareDefinitionRelease latestDef = this.Public;

            // A null Public counts as version 0, so any qualifying beta or dev release beats it;
            // if none qualifies, the result is null.
            var serverVersion = latestDef?.Version ?? 0;
            Version requireVer;

            if (isBeta)
            {
                if (this.Beta != null && this.Beta.Version > serverVersion)
                {
                    // An unparseable or missing RequiresVersion makes TryParse fail, so that
                    // release is skipped rather than causing an error.
                    if (Version.TryParse(this.Beta.RequiresVersion, out requireVer) && requireVersion >= requireVer)
                    {
                        latestDef = this.Beta;
                        serverVersion = this.Beta.Version;
                    }
                }
            }
            if (isDev)
            {
                if (this.Dev != null && this.Dev.Version > serverVersion)
                {
                    // serverVersion is not updated here because Dev is the last candidate checked.
                    if (Version.TryParse(this.Dev.RequiresVersion, out requireVer) && requireVersion >= requireVer)
                        latestDef = this.Dev;
                }
            }

            return latestDef;
        }
    }

}
