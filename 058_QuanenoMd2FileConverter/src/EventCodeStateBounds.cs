/*
 * Half-open time range [Offset, Offset + Length), with Left and Right as views for moving either
 * edge.
 */
using System;
using System.Linq;

namespace Quaneno.Md2FileConverter
{
    class EventCodeStateBounds
    {
        internal EventCodeStateBounds() { }

        internal EventCodeStateBounds(long offset, int length)
        {
            this.Offset = offset;
            this.Length = length;
        }

        internal EventCodeStateBounds(EventCodeStateBounds bounds)
        {
            this.Offset = bounds.Offset;
            this.Length = bounds.Length;
        }

        public long Offset { get; set; }
        public int Length { get; set; }

        public long Left
        {
            get { return this.Offset; }
            set { this.Offset = value; }
        }

        public long Right
        {
            get { return this.Offset + this.Length; }
            // Setting Right keeps Offset and recomputes Length, narrowed to int; e.g. Offset 100
            // with Right set to 160 gives Length 60.
            set { this.Length = (int)(value - this.Offset); }
        }

        /// <summary>
        /// With Offset 100 and Length 60, offset 100 is contained but 160 is not.
        /// </summary>
        public bool Contains(long offset)
        {
            return offset >= this.Offset && offset < (this.Offset + this.Length);
        }

        /// <summary>
        /// The other range must start inside this one and end strictly before this Right, so one
        /// ending exactly at Right is not contained: [100,160) holds [120,150) but not [120,160).
        /// </summary>
        public bool Contains(EventCodeStateBounds bounds)
        {
            return this.Contains(bounds.Offset) && bounds.Right < this.Right;
        }

        public override string ToString()
        {
            return string.Format("Offset: {0}, Length: {1}", Offset, Length);
        }
    }
}
