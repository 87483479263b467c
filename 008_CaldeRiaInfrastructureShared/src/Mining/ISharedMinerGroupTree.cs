/*
 * A group with a parent link; SecurityFilter treats a negative ParentGroupId as no parent.
 */
namespace CaldeRia.Infrastructure.Shared.Mining
{
	public interface ISharedMinerGroupTree : ISharedMinerGroup
	{
        int ParentGroupId { get; set; }
	}
}
