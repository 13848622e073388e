/*
 * Represents one animator point: a sample position with a list of nodes. Points sort by sample and
 * are deep-cloned, so copies never share their node list.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="TelrevanAnimatorPoint" />.
    /// </summary>
    [Serializable]
    internal class TelrevanAnimatorPoint : IComparable<TelrevanAnimatorPoint>, ICloneable<TelrevanAnimatorPoint>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TelrevanAnimatorPoint"/> class.
        /// </summary>
        /// <param name="sample">The sample<see cref="int"/>.</param>
        internal TelrevanAnimatorPoint(int sample)
        {
            Sample = sample;
        }

        /// <summary>
        /// Gets or sets the Sample.
        /// </summary>
        internal int Sample { get; set; }

        /// <summary>
        /// Gets or sets the Coordinates.
        /// </summary>
        internal List<TelrevanNode> Coordinates { get; set; } = new List<TelrevanNode>();

        /// <summary>
        /// The CompareTo.
        /// </summary>
        /// <param name="other">The other<see cref="TelrevanAnimatorPoint"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int CompareTo(TelrevanAnimatorPoint other)
        {
            // Only Sample decides the order and the coordinates play no part; a null argument
            // throws when other.Sample is read.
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

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="TelrevanAnimatorPoint"/>.</returns>
        public TelrevanAnimatorPoint Clone()
        {
            // Every node is cloned into a new list, so edits to the clone's coordinates leave this
            // point unchanged; AnimatorSignalActionBlock relies on this when it copies points and
            // changes their samples.
            return new TelrevanAnimatorPoint(Sample) { Coordinates = Coordinates.Select(coordinate => coordinate.Clone()).ToList() };
        }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="object"/>.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
