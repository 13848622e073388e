/*
 * Holds an ordered list of integers copied from a sequence at construction and treats two groups
 * as equal when they hold the same values in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.Core
{
    internal class FreqGroup
        : IEnumerable<int>
    {
        protected bool Equals(FreqGroup other)
        {
            return Equals(values, other.values);
        }

        public override bool Equals(object obj)
        {
            // Uses the == operator, so distinct groups with matching values are equal; null or
            // another type gives false.
            return (this == obj as FreqGroup);
        }

        public override int GetHashCode()
        {
            return ObjectUtils.GetDeterministicHashCode(values.ToArray());
        }

        private readonly List<int> values = new List<int>(12);

        internal FreqGroup(IEnumerable<int> valueCollection)
        {
            values.AddRange(valueCollection);
        }

        public IEnumerator<int> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int this[int index]
        {
            get => values[index];
            internal set => values[index] = value;
        }

        public int Count => values.Count;

        public static bool operator ==(FreqGroup a, FreqGroup b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            // Different lengths end early; otherwise positions are compared in order, so {0, 4, 7}
            // matches {0, 4, 7} but not {0, 7, 4}.
            if (a.Count != b.Count) return false;

            for (int index = 0; (index < a.Count && index < b.Count); index++)
            {
                if (a[index] != b[index])
                    return false;
            }

            return true;
        }

        public static bool operator !=(FreqGroup a, FreqGroup b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            // Each value gets a trailing space: {0, 4, 7} gives "0 4 7 ", an empty group an empty
            // string.
            return values.Aggregate(string.Empty, (current, v) => current + $"{v} ");
        }
    }
}
