/*
 * Event data carrying the value of a collection item before and after a modification. Both values
 * are set by the constructor and can still be replaced through the properties.
 */
using System;
using System.Diagnostics;

namespace GARVARO.Infrastructure.Collection
{
    public class CollectionItemModifiedArgs<T> : EventArgs
    {
        /// <summary>
        /// Hidden in the debugger so each item value appears once, through its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T m_oldItem;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private T m_updatedItem;

        public CollectionItemModifiedArgs(T oldItem, T updatedItem)
        {
            OldItem = oldItem;
            UpdatedItem = updatedItem;
        }

        public T OldItem 
        { 
            get
            {
                return m_oldItem;
            }
            set
            {
                m_oldItem = value;
            }
        }
        public T UpdatedItem 
        { 
            get
            {
                return m_updatedItem;
            }
            set
            {
                m_updatedItem = value;
            }
        }
    }
}
