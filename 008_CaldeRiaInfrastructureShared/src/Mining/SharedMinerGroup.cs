namespace CaldeRia.Infrastructure.Shared.Mining
{
	/// <summary>
	/// Tiny utility class that bundles a miner with its root group information.
	/// </summary>
	public class SharedMinerGroup
	{
		private ISharedMiner miner;
		public ISharedMiner Miner
		{
			get
			{
				return miner;
			}
			set
			{
				miner = value;
			}
		}
		/// <summary>
		/// Used by the private IsMinerInSet overload, where a match on this id grants access as
		/// well as a match on the miner's own group.
		/// </summary>
		private int rootGroupId;
		/// <summary>
		/// Root GroupId means the group of this miner's root, i.e. top level group that this miner belongs to.
		/// </summary>
		public int RootGroupId
		{
			get
			{
				return rootGroupId;
			}
			set
			{
				rootGroupId = value;
			}
		}
	}
}
