/*
 * Holds clocking settings: a fan-change flag and a list of clocking profiles.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Clocking;

namespace CaldeRia.ResourceAccess
{
    public class ClockingConfiguration
    {
        public bool IgnoreFanChanges { get { return _ignoreFanChanges; } set { _ignoreFanChanges = value; } }

        private bool _ignoreFanChanges;

        /// <summary>
        /// A public field that starts as an empty list, so callers can add profiles without
        /// creating the list first.
        /// </summary>
        public List<ClockingProfile> ClockingProfileList = new List<ClockingProfile>();
    }
}
