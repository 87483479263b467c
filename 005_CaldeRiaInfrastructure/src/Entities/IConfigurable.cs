/*
 * Item contract for collection managers: extends ICollectionItem with settable added and modified
 * flags, edit and remove permission checks, and a description.
 */
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Components;
using GARVARO.Infrastructure.Collection;

namespace CaldeRia.Infrastructure.Entities
{
    public interface IConfigurable<T> : ICollectionItem<T, ICollectionsProvider>
    {
        bool IsAdded { get; set; }
        bool IsModified { get; set; }

        bool CanEdit();
        bool CanRemove();
        string GetDescription();
    }
}
