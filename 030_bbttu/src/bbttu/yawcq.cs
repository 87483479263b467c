/*
 * A list of zipto file sets that can start empty or hold one initial set.
 */
using System.Collections.Generic;

namespace bbttu
{
    class yawcq : List<zipto>
    {
        public yawcq()
            : base()
        {
        }
        public yawcq(zipto initialSet)
            : base()
        {
            Add(initialSet);
        }
    }
}
