/*
 * A notification tied to a miner; MinerID 0 marks an application-wide notification.
 */
namespace CaldeRia.Infrastructure.Shared.Mining
{
	public interface ISharedNotification
	{
		int MinerID { get; set; }
	}
}
