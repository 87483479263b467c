/*
 * A minimal miner contract: the miner's ID and its group ID.
 */
namespace CaldeRia.Infrastructure.Shared.Mining
{
	public interface ISharedMiner
	{
        int ID { get; set; }
	    int GroupID { get; set; }
	}
}
