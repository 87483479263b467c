using System;

namespace GARVARO.Infrastructure
{
    /// <summary> Exchange form of an object: filled from it on export, rebuilding it on import. </summary>
    [Serializable]
    public abstract class ExportBase<T>
    {
        public abstract void CreateExport(T item);

        public abstract T CreateImport();
    }
}
