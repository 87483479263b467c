/*
 * Decides whether a GPU should be skipped by checking its name against a comma-separated rule. The
 * constructor lowercases the rule and splits it on commas, dropping empty pieces. HasIgnoreMatch
 * lowercases the name and returns true at the first trimmed entry found inside it.
 */
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    public class ClockingIgnore
    {
        private List<string> _ignoreList = new List<string>();

        public ClockingIgnore(string ignoreRule)
        {

            // A null or empty rule leaves the list empty, so no name ever matches.
            if (!string.IsNullOrEmpty(ignoreRule))
            {
                string ignoreString = ignoreRule.ToLower();
                var ignoreArray = ignoreString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                _ignoreList.AddRange(ignoreArray);
            }
        }

        public bool HasIgnoreMatch(string gpuName)
        {

            bool ignoreMatch = false;

            // A null, empty or whitespace-only name never matches.
            if (!string.IsNullOrWhiteSpace(gpuName))
            {
                gpuName = gpuName.ToLower();
                foreach (string ignoreString in _ignoreList)
                {
                    // Entries are trimmed only here, so "a, b" still matches "b"; an entry of only
                    // spaces trims to empty and is skipped.
                    string trimmedIgnore = ignoreString.Trim();
                    // This is a substring test, so an entry "rx 5" also matches the name "rx 580".
                    if (trimmedIgnore.Length > 0 && gpuName.Contains(trimmedIgnore))
                    {
                        ignoreMatch = true;
                        break;
                    }
                }
            }

            return ignoreMatch;
        }
    }
}
