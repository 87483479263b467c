/*
 * Answers feature requests by casting the provider itself, giving null when it lacks the
 * interface; subclasses may override GetFeature.
 */
namespace bbttu
{
    using Rebex;
    using Rebex.IO.FileSystem;
    using JetBrains.Annotations;


    internal abstract class FeatureProviderBase : zqvrq
    {
        [CanBeNull]
        public virtual TInterface GetFeature<TInterface>() where TInterface : class
        {
            return this as TInterface;
        }

        TInterface zqvrq.sljuu<TInterface>()
        {
            return GetFeature<TInterface>();
        }
    }
}
