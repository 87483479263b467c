/*
 * Collection manager for ProfitProfile entities that resolves profiles by id and
 * ProfitProfileType.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IProfitProfileCM: ICollectionManager<ProfitProfile>
    {
        /// <summary>
        /// This returns the IProfitProfile abstraction. The GetEffectiveProfile overloads return
        /// the concrete ProfitProfile, taking either an id and a type or an existing
        /// IProfitProfile.
        /// </summary>
        IProfitProfile GetGenericProfile(int id, ProfitProfileType type);
        ProfitProfile GetEffectiveProfile(int id, ProfitProfileType type);
        ProfitProfile GetEffectiveProfile(IProfitProfile profile);
        string GetProfitProfileNameCurrentWorking(int id, ProfitProfileType type);
    }
}
