/*
 * Represents a node that pairs a long sample position with an integer level; it sorts by sample,
 * can copy its values into another node and clones into a new one.
 */
using Quaneno.Util;
using System;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="TelrevanNode" />.
    /// 記錄點。
    /// </summary>
    [Serializable]
    public class TelrevanNode : IComparable<TelrevanNode>, ICloneable<TelrevanNode>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TelrevanNode"/> class.
        /// </summary>
        /// <param name="sample">The sample<see cref="long"/>.</param>
        /// <param name="level">The level<see cref="int"/>.</param>
        public TelrevanNode(long sample, int level)
        {
            Sample = sample;
            Level = level;
        }

        /// <summary>
        /// Gets or sets the Sample.
        /// </summary>
        public long Sample { get; set; }

        /// <summary>
        /// Gets or sets the Level.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// The CompareTo.
        /// </summary>
        /// <param name="node">The node<see cref="TelrevanNode"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int CompareTo(TelrevanNode node)
        {
            // Only Sample is compared, so nodes at the same sample with different levels sort as
            // equal; the Sort call in TelrevanSync orders its turning points by this comparison.
            if (Sample > node.Sample)
            {
                return 1;
            }
            else if (Sample < node.Sample)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The Copy.
        /// </summary>
        /// <param name="node">The node<see cref="TelrevanNode"/>.</param>
        public void Copy(TelrevanNode node)
        {
            // The copy runs from this node into the argument, overwriting the argument's Sample
            // and Level.
            node.Sample = Sample;
            node.Level = Level;
        }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="TelrevanNode"/>.</returns>
        public TelrevanNode Clone()
        {
            // The clone is a new node with the same two values; both are value types, so it is
            // fully separate.
            return new TelrevanNode(Sample, Level);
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
