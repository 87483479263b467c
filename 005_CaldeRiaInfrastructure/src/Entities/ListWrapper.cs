/*
 * Generic holder exposing one public List field, which stays null after the parameterless
 * constructor.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities
{
    public sealed class ListWrapper<T>
    {
        public List<T> List;
        public ListWrapper()
        {
        }

        public ListWrapper(List<T> list)
        {
            List = list;
        }
    }
}
