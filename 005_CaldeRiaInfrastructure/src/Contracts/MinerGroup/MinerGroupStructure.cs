using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Contracts.MinerGroup
{
    /// <summary>
    /// Represents unified data model for Miner Group presentation.
    /// This class encapsulate all information needed to represent a miner group on the GUI.
    /// </summary>
   public class MinerGroupStructure
    {
        /// <summary>
        /// Backing fields for the properties below. The constructor always sets both, so SubGroups
        /// is non-null unless a caller assigns null later.
        /// </summary>
        MinerGroup group;
        List<MinerGroup> subGroups;


        /// <summary>
        /// Holds the given group as the root and starts with an empty sub-group list. Sub-groups
        /// are added later through AddSubGroups.
        /// </summary>
        public MinerGroupStructure (MinerGroup group)
        {
           
            Group = group;
            SubGroups = new List<MinerGroup>();

        }

        public MinerGroup Group { get => group; set => group = value; }
        public List<MinerGroup> SubGroups { get => subGroups; set => subGroups = value; }

        /// <summary>
        /// Throws NullReferenceException if Group is null, because the ID is read through it with
        /// no check.
        /// </summary>
        public int ID => Group.ID;

        public void AddSubGroups(IEnumerable<MinerGroup> subGroups)
        {
            // AddRange throws on a null sequence. Duplicates are kept, because the list does no
            // de-duplication.
            SubGroups.AddRange(subGroups);
        }

        public MinerGroupStructure CreateGroup(MinerGroupStructure group)
        {
            var ret = new MinerGroupStructure(group.Group);
        
            
            return ret;
        }
    }
}
