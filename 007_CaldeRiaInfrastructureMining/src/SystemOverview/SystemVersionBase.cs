/*
 * Abstract base giving loaded data an integer Version, which ServiceDataLoader compares when
 * versioning is on; an unset Version is 0.
 */
using System;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public abstract class SystemVersionBase
    {
        private int version;

        protected SystemVersionBase()
        {
        
        }

        public int Version { get { return this.version; } set { this.version = value; } }
    }
}
