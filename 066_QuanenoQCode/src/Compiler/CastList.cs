/*
 * Presents an IList<TReal> as an IList<TOut> without copying, where TReal derives from or
 * implements TOut. Reads pass straight through and widen implicitly. Every write or lookup casts
 * the incoming TOut down to TReal before delegating to Target, so an item that is not a TReal
 * raises InvalidCastException instead of being stored or reported missing. Enumeration wraps the
 * target's enumerator in CastEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    internal class CastList<TReal, TOut> : IList<TOut> where TReal : TOut
    {
        public CastList(IList<TReal> target)
        {
            Target = target;
        }

        public int Count => Target.Count;

        public bool IsReadOnly => Target.IsReadOnly;

        /// <summary>
        /// Settable, so the same view can be pointed at a different list; every member reads it on
        /// each call.
        /// </summary>
        public IList<TReal> Target { get; set; }

        public TOut this[int index]
        {
            get => Target[index];
            set => Target[index] = (TReal) value;
        }

        public void Add(TOut item)
        {
            Target.Add((TReal) item);
        }

        public void Clear()
        {
            Target.Clear();
        }

        public bool Contains(TOut item)
        {
            return Target.Contains((TReal) item);
        }

        /// <summary>
        /// Copies Count items starting at arrayIndex, e.g. arrayIndex 2 with three items fills
        /// slots 2 to 4; the array's own bounds check is the only check.
        /// </summary>
        public void CopyTo(TOut[] array, int arrayIndex)
        {
            for (var i = 0; i < Target.Count; i++)
                array[arrayIndex + i] = Target[i];
        }

        public IEnumerator<TOut> GetEnumerator()
        {
            return new CastEnumerator(Target.GetEnumerator());
        }

        /// <summary>
        /// The non-generic path returns the target's enumerator as is, since TReal values are
        /// already valid objects.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Target.GetEnumerator();
        }

        public int IndexOf(TOut item)
        {
            return Target.IndexOf((TReal) item);
        }

        public void Insert(int index, TOut item)
        {
            Target.Insert(index, (TReal) item);
        }

        public bool Remove(TOut item)
        {
            return Target.Remove((TReal) item);
        }

        public void RemoveAt(int index)
        {
            Target.RemoveAt(index);
        }

        private class CastEnumerator : IEnumerator<TOut>
        {
            private IEnumerator<TReal> target;

            public CastEnumerator(IEnumerator<TReal> t)
            {
                target = t;
            }

            public TOut Current => target.Current;

            object IEnumerator.Current => target.Current;

            public void Dispose()
            {
                target.Dispose();
            }

            public bool MoveNext()
            {
                return target.MoveNext();
            }

            public void Reset()
            {
                target.Reset();
            }
        }
    }
}
