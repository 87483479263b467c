/*
 * Expands %...% placeholders in user-supplied text, mainly for a given miner, through a singleton
 * instance. ForMiner runs a fixed chain: description, name and host tokens, the joined host names
 * of all miners, the miner id, the local machine name, and the linked host of external miners. It
 * then handles %my(...)% rule variables, hostname parts and MAC pairs, pool configuration, worker
 * tokens and finally the ExtendedReplace hook. Because %my(...)% values are expanded before the
 * later steps, a rule value may itself contain tokens such as %MyHostnameD0% and still have them
 * resolved. Separate entry points handle worker, pool-worker and notification text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Components.Rules;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components
{
    public class VariableReplacer : Singleton<VariableReplacer>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Protected, so outside code cannot create an instance with new.
        /// </summary>
        protected VariableReplacer()
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Joins each miner's host name with ", " in list order; a null miner adds a null entry,
        /// which string.Join writes as an empty string.
        /// </summary>
        private string ReplaceAllMinersHostName(string input, List<MinerBase> allMiners)
        {
            if (allMiners != null)
            {
                if (this.HasVariable(input, "%Unionhostnames%"))
                {
                    List<string> hostnames = new List<string>();
                    if (allMiners != null)
                    {
                        allMiners.ForEach(m => hostnames.Add(m?.GetHostname()));
                    }

                    string replValue = string.Join(", ", hostnames);
                    input = input.ReplaceCaseInsensitive("%Unionhostnames%", replValue);
                }
            }

            return input;
        }

        public string ForMiner(string input, MinerBase miner, List<MinerBase> allMiners = null)
        {
            // Null or empty input returns an empty string, never null.
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Text without any % skips the whole chain.
            if (input.Contains("%"))
            {
                input = input.ReplaceCaseInsensitive("%Description%", miner != null ? miner.GetDescription() : null);
                // %Name% gets the same description value as %Description%.
                input = input.ReplaceCaseInsensitive("%Name%", miner != null ? miner.GetDescription() : null);

                input = input.ReplaceCaseInsensitive("%Hostname%", miner?.GetHostname());
                input = input.ReplaceCaseInsensitive("%Host%", miner?.GetHostname());

                input = this.ReplaceAllMinersHostName(input, allMiners);

                input = input.ReplaceCaseInsensitive("%MinerId%", miner != null ? miner.ID.ToString() : null);

                input = input.ReplaceCaseInsensitive("%MasterHostName%", Environment.MachineName);

                // %LinkedHostname% is replaced only for External miners, which are cast to
                // ExternalMiner; for other miners the token stays in the text.
                if (miner != null && miner.Type == MinerType.External)
                {
                    input = input.ReplaceCaseInsensitive("%LinkedHostname%", ((ExternalMiner)miner).LinkedHostname);
                }

                input = this.ReplaceMyVariables(input, miner);
                input = this.ReplaceHostname(input, miner);
                input = this.ReplacePoolsConfiguration(input, miner);

                input = this.ReplaceActiveWorker(input, miner);

                input = this.ExtendedReplace(input, miner);
            }

            return input;
        }

        /// <summary>
        /// Extension point for subclasses. It runs last in ForMiner, so it sees the text after all
        /// built-in replacements; the base returns the input unchanged.
        /// </summary>
        protected virtual string ExtendedReplace(string input, MinerBase miner)
        {
            return input;
        }

        /// <summary>
        /// With isReplace set and a non-null name, %Worker% becomes that name. Otherwise the token
        /// is removed, and every "( " and " (" in the whole string is deleted too, not only those
        /// next to the token. Nothing changes when the text has no %Worker%.
        /// </summary>
        public string ForMinerWorkerReplaceOrRemove(string input, string workerName, bool isReplace)
        {
            if (this.HasVariable(input, "%Worker%"))
            {
                if (isReplace && workerName != null)
                {
                    input = input.ReplaceCaseInsensitive("%Worker%", workerName);
                }
                else
                {
                    input = input.ReplaceCaseInsensitive("( ", string.Empty);
                    input = input.ReplaceCaseInsensitive(" (", string.Empty);
                    input = input.ReplaceCaseInsensitive("%Worker%", string.Empty);
                }
            }

            return input;
        }

        public string ForPoolWorker(string input, string workerName)
        {
            // Both %PoolLabel% and %PoolWorker% receive the same worker name.
            input = input.ReplaceCaseInsensitive("%PoolLabel%", workerName);
            return input.ReplaceCaseInsensitive("%PoolWorker%", workerName);
        }

        public string ForNotification(string input, int notificationId, string originalMessage)
        {
            // With a null miner, only the shared rule data and environment variables are consulted
            // for %my(...)%.
            input = ReplaceMyVariables(input, null);

            input = input.ReplaceCaseInsensitive("%OriginalMessage%", originalMessage);

            string notificationIdStr = notificationId.ToString();
            return input.ReplaceCaseInsensitive("%NotificationId%", notificationIdStr);
        }

        #endregion

        private string ReplaceHostname(string input, MinerBase miner)
        {
            if (miner != null && input.Contains("%My"))
            {
                if (input.Contains("%MyHostnameD"))
                {
                    var parts = miner.GetHostname().Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 4)
                    {
                        input = input.Replace("%MyHostnameD3C%", Pad3(parts[0])).Replace("%MyHostnameD2C%", Pad3(parts[1]))
                            .Replace("%MyHostnameD1C%", Pad3(parts[2])).Replace("%MyHostnameD0C%", Pad3(parts[3]));

                        input = input.Replace("%MyHostnameD3%", parts[0]).Replace("%MyHostnameD2%", parts[1])
                            .Replace("%MyHostnameD1%", parts[2]).Replace("%MyHostnameD0%", parts[3]);
                    }
                }

                if (input.Contains("%MyAddress") && !string.IsNullOrEmpty(miner.MacAddress))
                {
                    string normedMac = NetHelper.NormalizeMacAddress(miner.MacAddress);
                    // The MAC is used only if normalization yields exactly 12 characters. Each
                    // %MyAddressN% gets the characters at positions 2N and 2N+1, so %MyAddress2%
                    // takes characters 4 and 5.
                    if (normedMac.Length == 12)
                    {
                        input = input.Replace("%MyAddress0%", $"{normedMac[0]}{normedMac[1]}")
                                .Replace("%MyAddress1%", $"{normedMac[2]}{normedMac[3]}")
                                .Replace("%MyAddress2%", $"{normedMac[4]}{normedMac[5]}")
                                .Replace("%MyAddress3%", $"{normedMac[6]}{normedMac[7]}")
                                .Replace("%MyAddress4%", $"{normedMac[8]}{normedMac[9]}")
                                .Replace("%MyAddress5%", $"{normedMac[10]}{normedMac[11]}");
                    }
                }
            }

            return input;
        }

        /// <summary>
        /// Lists each pool as url(user), one per line; without a miner or with no pool status the
        /// token stays unchanged.
        /// </summary>
        private string ReplacePoolsConfiguration(string input, MinerBase miner)
        {
            if (this.HasVariable(input, "%PoolsConfiguration%") && miner != null)
            {
                List<PoolStatus> poolStatus = miner?.StatusUpdate?.PoolStatusList;
                if (poolStatus?.Count > 0)
                {
                    List<string> strList = new List<string>();
                    foreach (var pool in poolStatus)
                    {
                        strList.Add($"{pool.Url}({pool.User})");
                    }
                    input = input.ReplaceCaseInsensitive("%PoolsConfiguration%", String.Join(Environment.NewLine, strList));
                }
            }

            return input;
        }

        /// <summary>
        /// Left-pads with zeros to three characters: "7" gives "007", while "1234" gets no padding
        /// and stays as it is.
        /// </summary>
        private string Pad3(string value)
        {
            return new string('0', 3 - Math.Min(3, value.Length)) + value;
        }

        /// <summary>
        /// Resolves up to ten %my(name)% tokens. Each pass takes the name between the first "%my("
        /// and the next ")%". It looks that name up in the miner's own RuleData, then in the shared
        /// MinerRuleData from ObjectContainer, then as an environment variable, and uses the first
        /// non-empty result. Every copy of that exact token is replaced at once, so a repeated
        /// token costs only one pass.
        /// </summary>
        private string ReplaceMyVariables(string input, MinerBase miner)
        {
            var mr = ObjectContainer.Get<MinerRuleData>();

            for (int i = 0; i < 10; i++)
            {
                // The marker is matched case-sensitively, so "%MY(" is not expanded.
                if (input.IndexOf("%my(") < 0)
                {
                    break;
                }

                string value = StringHelper.SafeGetMiddlePart(input, "%my(", ")%", StringComparison.Ordinal);
                string effectiveValue = null;
                if (miner?.RuleData != null)
                {
                    effectiveValue = miner.RuleData.GetValue(value);
                }

                if (string.IsNullOrEmpty(effectiveValue) && mr != null)
                {
                    effectiveValue = mr.GetValue(value);
                }

                if (string.IsNullOrEmpty(effectiveValue))
                {
                    try
                    {
                        // Rule lookups fold the name to lower case, but the environment lookup
                        // uses the name exactly as written.
                        effectiveValue = Environment.GetEnvironmentVariable(value);
                    }
                    catch (Exception)
                    {
                    }
                }

                input = input.Replace("%my(" + value + ")%", effectiveValue);
            }

            return input;
        }

        /// <summary>
        /// Case-insensitive search for the token; null input or text without % gives false.
        /// </summary>
        protected bool HasVariable(string input, string varName)
        {
            return input?.Contains("%") == true && input?.IndexOf(varName, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        
        /// <summary>
        /// Takes the first pool's user: %user_raw% gets it whole and %user_workerid% gets the part
        /// after its last '.', so "wallet.rig01" gives "rig01". A name with no dot, or whose only
        /// dot is its first character, gives an empty worker id.
        /// </summary>
        public string ReplaceActiveWorker(string input, MinerBase miner)
        {
            if (miner != null)
            {
                if (input.Contains("%user_raw%") || input.Contains("%user_workerid"))
                {
                    string userWithWorker = string.Empty;
                    string workerID = string.Empty;

                    List<PoolStatus> poolStatus = miner?.StatusUpdate?.PoolStatusList;
                    if (poolStatus?.Count > 0)
                    {
                        userWithWorker = poolStatus[0].User ?? string.Empty;
                    }

                    int idx = userWithWorker.LastIndexOf(".");
                    if (idx > 0)
                    {
                        workerID = userWithWorker.Substring(idx + 1);
                    }

                    input = input.Replace("%user_raw%", userWithWorker).Replace("%user_workerid%", workerID);
                }
            }

            return input;
        }
    }
}
