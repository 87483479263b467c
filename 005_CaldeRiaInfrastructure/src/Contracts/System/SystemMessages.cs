/*
 * Fixed texts for miner-process start and restart failures, kept as constants so every caller uses
 * the same wording.
 */
namespace CaldeRia.Infrastructure.Contracts.System
{
    /// <summary>
    /// Being const, each string is copied into calling assemblies when they compile.
    /// </summary>
    public class SystemMessages
    {
        public const string FailedStart                 = "Failed to start miner process";
        public const string FailedStartBlocked          = "Failed to start miner process - Blocked by security software";
        public const string NotRunning                  = "Mining process not running, initiating restart";
        public const string NotRunningMultipleFailures  = "Mining process not running and too many failed attempts to restart";
    }
}
