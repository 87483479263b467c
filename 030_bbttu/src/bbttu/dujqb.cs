/*
 * Builds a lookup that turns a name into a function by asking each supplied factory in turn and
 * keeping the first non-null function it returns. The static helper only forwards its argument to
 * the irbty constructor. Lookups go through a resolver delegate that the constructor wraps with
 * Rebex.RebexPatcher.CacheFirstInvocation before zzjhs uses it.
 */
namespace bbttu {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    internal static class dujqb {
        public static irbty<TFactoryObject> nvbeg<TFactoryObject>(System.Collections.Generic.IEnumerable<System.Func<string, System.Func<string, TFactoryObject>>> p0) {
            return new irbty<TFactoryObject>(p0);
        }
    }
    internal class irbty<T0> {

        public irbty(System.Collections.Generic.IEnumerable<System.Func<string, System.Func<string, T0>>> factories) {
            if (factories == null) {
                throw new System.ArgumentNullException("factories");
            }
            // ToArray enumerates the sequence once, so later lookups walk a fixed array instead of
            // re-running a lazy source.
            factoryList = factories.ToArray();
            resolver = new System.Func<string, System.Func<string, T0>>(Resolve);
            resolver = Rebex.RebexPatcher.CacheFirstInvocation<System.Func<string, T0>, string>(resolver);
        }
        public System.Func<string, T0> zzjhs(string p0) {
            return resolver.Invoke(p0);
        }

        private System.Func<string, T0> Resolve(string name) {
            // Select is lazy, so the search stops at the first factory that returns non-null; if
            // the second factory matches, the third is never invoked. If no factory matches, the
            // result maps any string to default(T0), such as null for a reference type or 0 for
            // int.
            return this.factoryList
                .Select(factory => factory.Invoke(name))
                .FirstOrDefault(created => created != null)
                ?? new System.Func<string, T0>(value => default(T0));
        }
        private readonly System.Collections.Generic.IEnumerable<System.Func<string, System.Func<string, T0>>> factoryList;

        private readonly System.Func<string, System.Func<string, T0>> resolver;
    }
}
