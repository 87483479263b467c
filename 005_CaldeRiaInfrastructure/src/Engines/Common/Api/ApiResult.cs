namespace CaldeRia.Infrastructure.Engines.Common.Api
{
    /// <summary>
    /// Outcome of a command sent to a miner's API.
    /// </summary>
    public class ApiResult
    {
        /// <summary>
        /// True when the miner accepted the command.
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
