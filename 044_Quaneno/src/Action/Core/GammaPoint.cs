using System;

namespace Quaneno.Action.Core
{
    /// <summary>
    /// Coordinates are unsigned, so negative values cannot be stored. Both stay settable after
    /// construction.
    /// </summary>
    [Serializable]
    public class GammaPoint
    {
        private uint x;
        private uint y;

        /// <summary>
        /// Creates a new instance of <code>GammaPoint</code>.
        /// </summary>
        /// <param name="x">Value for <code>GammaPoint.X</code>.</param>
        /// <param name="y">Value for <code>GammaPoint.Y</code>.</param>
        public GammaPoint(uint x, uint y)
        {
            this.x = x; this.y = y;
        }
        /// <summary>
        /// Fetches the <code>X</code> value of this point.
        /// </summary>
        public uint X { get => x; set => x = value; }

        /// <summary>
        /// Fetches the <code>Y</code> value of this point.
        /// </summary>
        public uint Y { get => y; set => y = value; }
    }
}
