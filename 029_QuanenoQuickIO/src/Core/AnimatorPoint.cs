/*
 * Holds one sample position together with an observable list of AnimatorCoordinate entries.
 * CompareTo orders points by Sample alone. Clone builds a new point with the same Sample and fills
 * a new list with the Clone of each coordinate, so adding to or removing from one list leaves the
 * other as it was.
 */
using Quaneno.QFile;
using Quaneno.Util;
using System;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO.Core
{
    public class AnimatorPoint : IComparable<AnimatorPoint>, ICloneable<AnimatorPoint>
    {
        internal int Sample { get; set; }

        public BaseOption<ObservableCollection<AnimatorCoordinate>> Coordinates { get; set; }

        internal AnimatorPoint(int sample)
        {
            Sample = sample;
            // Every new point starts with an empty coordinate list wrapped in a BaseOption.
            Coordinates = new BaseOption<ObservableCollection<AnimatorCoordinate>>(new ObservableCollection<AnimatorCoordinate>(), true);
        }

        public int CompareTo(AnimatorPoint other)
        {
            // Only Sample is compared, so two points at the same sample compare equal even when
            // their coordinates differ. With samples 5 and 9, CompareTo gives -1.
            if (Sample == other.Sample)
            {
                return 0;
            }
            if (Sample > other.Sample)
            {
                return 1;
            }
            if (Sample < other.Sample)
            {
                return -1;
            }
            return 0;
        }

        public AnimatorPoint Clone()
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            foreach(var coordinate in Coordinates.Value)
            {
                coordinates.Add(coordinate.Clone());
            }
            // The constructor first makes an empty list; the object initializer then sets Value on
            // that Coordinates option, replacing the list with the copied one.
            return new AnimatorPoint(Sample){ Coordinates = { Value = coordinates }};
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
