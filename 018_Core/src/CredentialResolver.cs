/*
 * Resolves SSH and web credentials in a fixed order of priority. A non-empty explicit argument
 * comes first. Next come the miner's own credentials, if it opts into custom ones. Last come the
 * global defaults from the persisted ServiceData. The SSH resolvers accept any MinerBase, but the
 * web resolvers use custom credentials only when the miner is an ExternalMiner.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;

internal sealed class CredentialResolver
{
    internal static string ResolveSshUsername(string username, MinerBase miner)
    {
        string result = null;
        // An empty string counts as absent, so "" falls through exactly like null.
        if (!string.IsNullOrEmpty(username))
        {
            result = username;
        }
        else if (miner != null && miner.UseCustomSshCredentials)
        {
            // This value is returned as it is, even if it is empty. Once the miner opts in there
            // is no further fallback to the global default.
            result = miner.SshUsername;
        }
        else
        {
            // Each settings level is dereferenced directly here, unlike the null-conditional chain
            // in the web resolvers.
            result = PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.DefaultSshUsername;
        }
        return result;
    }

    internal static string ResolveSshPassword(string password, MinerBase miner)
    {
        string result = null;
        if (!string.IsNullOrEmpty(password))
        {
            result = password;
        }
        else if (miner != null && miner.UseCustomSshCredentials)
        {
            result = miner.SshPlainPassword;
        }
        else
        {
            result = PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.DefaultSshPlainPassword;
        }
        return result;
    }

    internal static string ResolveWebUsername(string username, MinerBase miner)
    {
        string result = null;
        if (!string.IsNullOrEmpty(username))
        {
            result = username;
        }
        else
        {
            // Any other miner type, or a null miner, goes straight to the global default.
            ExternalMiner externalMiner = miner as ExternalMiner;
            if (externalMiner != null && externalMiner.UseCustomWebCredentials)
            {
                result = externalMiner.WebUsername;
            }
            else
            {
                // The null-conditional chain returns null when any level of the settings is
                // missing.
                result = PersistentConfig<ServiceData>.Data?.MinerSettings?.GlobalMinerSettings?.DefaultWebUsername;
            }
        }
        return result;
    }

    internal static string ResolveWebPassword(string password, MinerBase miner)
    {
        string result = null;
        if (!string.IsNullOrEmpty(password))
        {
            result = password;
        }
        else
        {
            ExternalMiner externalMiner = miner as ExternalMiner;
            if (externalMiner != null && externalMiner.UseCustomWebCredentials)
            {
                result = externalMiner.WebPlainPassword;
            }
            else
            {
                // Same order as ResolveWebUsername, so a username and password resolved for one
                // miner come from the same source.
                result = PersistentConfig<ServiceData>.Data?.MinerSettings?.GlobalMinerSettings?.DefaultWebPlainPassword;
            }
        }
        return result;
    }
}
