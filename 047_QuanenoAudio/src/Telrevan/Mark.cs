/*
 * Represents a mark with a position and a number; it can be cloned, copied into another mark and
 * sorted by position.
 */
using System;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="Mark" />.
    /// </summary>
    public class Mark : Util.ICloneable<Mark>, IComparable<Mark>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mark"/> class.
        /// </summary>
        /// <param name="position">The position<see cref="uint"/>.</param>
        /// <param name="number">The number<see cref="ushort"/>.</param>
        public Mark(uint position = 0, ushort number = 0)
        {
            Position = position;
            Number = number;
        }

        /// <summary>
        /// Gets the Position.
        /// </summary>
        public uint Position { get; internal set; }

        /// <summary>
        /// Gets the Number.
        /// </summary>
        public ushort Number { get; internal set; }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="Mark"/>.</returns>
        public Mark Clone()
        {
            // Both fields are value types, so this shallow copy is fully independent of the
            // source.
            return (Mark)this.MemberwiseClone();
        }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="object"/>.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// The CompareTo.
        /// </summary>
        /// <param name="other">The other<see cref="Mark"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int CompareTo(Mark other)
        {
            // Only Position is compared, so marks at the same position with different numbers sort
            // as equal; a null argument throws when other.Position is read.
            if (this.Position > other.Position)
            {
                return 1;
            }
            else if (this.Position < other.Position)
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
        /// <param name="mark">The mark<see cref="Mark"/>.</param>
        public void Copy(Mark mark)
        {
            // The copy runs from this mark into the argument, overwriting the argument's fields
            // and leaving the receiver unchanged.
            mark.Position = Position;
            mark.Number = Number;
        }
    }
}
