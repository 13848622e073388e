/*
 * An ObservableCollection of Point filled from any point sequence when it is built; the
 * parameterless constructor starts it empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    class PointsObservableCollection : ObservableCollection<Point>
    {
        internal PointsObservableCollection(IEnumerable<Point> lists)
        {
            Clear();
            foreach (var point in lists)
            {
                Add(point);
            }
        }

        internal PointsObservableCollection() : this(new List<Point>())
        {

        }
    }
}
