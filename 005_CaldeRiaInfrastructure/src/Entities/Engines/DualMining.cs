/*
 * Maps a miner engine sub type to a lower-case algorithm name through a fixed static dictionary of
 * fifteen entries. Lookups for sub types not in the map return an empty string instead of
 * throwing.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Entities.Engines
{
    public class DualMining
    {
        /// <summary>
        /// Static and not readonly. EthSha3 maps to keccak, a value that does not repeat its enum
        /// member's suffix.
        /// </summary>
        private static Dictionary<MinerEngineSubType, string> subTypeToAlgorithmMap = new Dictionary<MinerEngineSubType, string>()
        {
            {MinerEngineSubType.EthDec, "decred"},
            {MinerEngineSubType.EthSia, "siacoin"},
            {MinerEngineSubType.EthLbry, "lbry"},
            {MinerEngineSubType.EthPascal, "pascal"},
            {MinerEngineSubType.EthBlake2s, "blake2s"},
            {MinerEngineSubType.EthSha3, "keccak"},
            {MinerEngineSubType.EthEaglesong, "eaglesong"},
            {MinerEngineSubType.EthTensority, "tensority"},
            {MinerEngineSubType.EthHandshake, "handshake"},
            {MinerEngineSubType.EthOctopus, "octopus"},
            {MinerEngineSubType.EthAutolykos2, "autolykos2"},
            {MinerEngineSubType.EthKawpow, "kawpow"},
            {MinerEngineSubType.EthBlake3, "blake3"},
            {MinerEngineSubType.EthFiroPow, "firopow"},
            {MinerEngineSubType.EthDarkCoin, "darkcoin"},
        };

        /// <summary>
        /// Returns the algorithm for a dual mining algorithm.
        /// </summary>
        /// <param name="subType">The sub type of an eth. miner.</param>
        public static string SubTypeToAlgorithm(MinerEngineSubType subType)
        {
            // The guard avoids the KeyNotFoundException the indexer would throw. An unmapped sub
            // type yields string.Empty, and a mapped one costs two dictionary lookups.
            if (!subTypeToAlgorithmMap.ContainsKey(subType))
                return string.Empty;

            return subTypeToAlgorithmMap[subType];
        }
    }
}
