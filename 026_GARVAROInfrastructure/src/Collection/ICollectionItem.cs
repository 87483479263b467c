namespace GARVARO.Infrastructure.Collection
{
    public interface ICollectionItemBase
    {
        int ID { get; set; }
    }

    /// <summary> An item kept by a collection manager, which hands it the provider of the other collections. </summary>
    public interface ICollectionItem<T, TProvider> : ICollectionItemBase
    {
        T Clone();

        void CopyFromClone(T clone);

        void SetCollectionsProvider(TProvider provider);

        bool UpdateLinkedObjects();

        void OnLoaded();

        void OnSaved();
    }
}
