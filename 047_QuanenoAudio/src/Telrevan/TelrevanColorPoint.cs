/*
 * Holds a color point: a sample position, an RGB and an HSL color stored as System.Drawing.Color
 * values, and a gradual-change flag, with a clone operation.
 */
using Quaneno.Util;
using System;
using System.Drawing;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="TelrevanColorPoint" />.
    /// </summary>
    [Serializable]
    internal class TelrevanColorPoint : ICloneable<TelrevanColorPoint>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TelrevanColorPoint"/> class.
        /// </summary>
        /// <param name="sample">The sample<see cref="int"/>.</param>
        /// <param name="rgbColor">The rgbColor<see cref="Color"/>.</param>
        /// <param name="hslColor">The hslColor<see cref="Color"/>.</param>
        /// <param name="gradualChange">The gradualChange<see cref="bool"/>.</param>
        internal TelrevanColorPoint(int sample, Color rgbColor, Color hslColor, bool gradualChange)
        {
            // Values are stored as given, and no conversion between the RGB and HSL colors happens
            // here.
            RGBColor = rgbColor;
            HSLColor = hslColor;
            Sample = sample;
            GradualChange = gradualChange;
        }

        /// <summary>
        /// Gets or sets the RGBColor.
        /// </summary>
        internal Color RGBColor { get; set; }

        /// <summary>
        /// Gets or sets the HSLColor.
        /// </summary>
        internal Color HSLColor { get; set; }

        /// <summary>
        /// Gets or sets the Sample.
        /// </summary>
        internal int Sample { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether GradualChange.
        /// </summary>
        internal bool GradualChange { get; set; }

        /// <summary>
        /// The Clone.
        /// </summary>
        /// <returns>The <see cref="TelrevanColorPoint"/>.</returns>
        public TelrevanColorPoint Clone()
        {
            // Every field is a value type, and System.Drawing.Color is a struct, so this shallow
            // copy is fully independent of the source.
            return (TelrevanColorPoint)this.MemberwiseClone();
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
