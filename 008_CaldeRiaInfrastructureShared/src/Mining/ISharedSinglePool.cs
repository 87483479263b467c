/*
 * A read-only pool contract whose ID is matched against SelectedPoolList.
 */
namespace CaldeRia.Infrastructure.Shared.Mining
{
	public interface ISharedSinglePool
	{
		int ID { get; }
	}
}
