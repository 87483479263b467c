/*
 * Orders AdvTree nodes by a nullable double kept in the Tag of the cell at one fixed column; when
 * a custom comparison is passed in, it replaces this logic entirely and the reverse flag is not
 * applied.
 */
using System.Collections;
using System.Collections.Generic;

using DevComponents.AdvTree;

namespace GARVARO.Infrastructure.GUI
{
    public class ColumnComparer : IComparer
    {
        int _columnIndex = 0;
        bool _reverseSort = false;
        System.Func<object, object, int> _comparer;

        public ColumnComparer(int columnIndex, bool reverseSort, System.Func<object, object, int> customComparer = null)
        {
            _columnIndex = columnIndex;
            _reverseSort = reverseSort;
            _comparer = customComparer;
        }

        public int Compare(object x, object y)
        {
            if(_comparer != null)
                return _comparer(x, y);
            
            Cell c1 = (x as Node).Cells[_columnIndex];
            Cell c2 = (y as Node).Cells[_columnIndex];
            double? d1 = c1.Tag as double?;
            double? d2 = c2.Tag as double?;
            // Nodes without a double Tag always sort after nodes that have one, in either
            // direction, and two such nodes compare equal; for example 3.0 against 5.0 gives -1,
            // or 1 when reversed.
            if (d1 != null && d2 != null)
                return d1.Value.CompareTo(d2.Value) * (_reverseSort ? -1 : 1);
            else if (d1 != null)
                return -1;
            else if (d2 != null)
                return 1;
            else
                return 0;
        }
    }
}
