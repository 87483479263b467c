/*
 * A minimal miner group contract that exposes only its ID.
 */
namespace CaldeRia.Infrastructure.Shared.Mining
{
	public interface ISharedMinerGroup
	{
		int ID { get; set; }
	}
}
