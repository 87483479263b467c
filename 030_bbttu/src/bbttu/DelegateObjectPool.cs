/*
 * Routes the three overridable hooks of ymjsd to delegates supplied at construction. hsluf calls
 * the required create delegate, and wkymr and lkjcu call the optional clean-up and destroy
 * delegates when they are present.
 */
namespace bbttu {
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection.Emit;
    internal class DelegateObjectPool<T0> : ymjsd<T0> {
        private readonly Func<T0> createItem;
        private readonly Action<T0> cleanUpItem;
        private readonly Action<T0> destroyItem;
        /// <summary>
        /// create is mandatory because hsluf invokes it without a null check. maxSize is passed to
        /// the base unchanged.
        /// </summary>
        public DelegateObjectPool(int maxSize, Func<T0> create) : base(maxSize) {
            if (create == null) {
                throw new ArgumentNullException(nameof(create));
            }
            this.createItem = create;
        }
        /// <summary>
        /// cleanUp and destroy may be null, and the matching overrides then leave the item
        /// untouched.
        /// </summary>
        public DelegateObjectPool(int maxSize, Func<T0> create, Action<T0> cleanUp, Action<T0> destroy) : this(maxSize, create) {
            this.cleanUpItem = cleanUp;
            this.destroyItem = destroy;
        }
        protected override void wkymr(T0 p0) {
            if (cleanUpItem != null) {
                cleanUpItem(p0);
            }
        }
        protected override T0 hsluf() {
            return createItem();
        }
        protected override void lkjcu(T0 p0) {
            if (destroyItem != null) {
                destroyItem(p0);
            }
        }
    }
}
