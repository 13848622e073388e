/*
 * A colour stop at a sample position that stores the same colour in both HSL and RGB form, plus a
 * flag for gradual change that starts as false. Clone creates a new stop from the sample value and
 * the Clone of each colour object, then copies the flag's value.
 */
using Quaneno.QFile;
using Quaneno.Util;
using System;

namespace Quaneno.Quick_IO.Core
{
    public class ColorPoint : ICloneable<ColorPoint>
    {
        internal HSLColor HSLColor { get; }

        internal RGBColor RGBColor { get; }

        internal BaseOption<int> Sample { get; }

        internal BaseOption<bool> GradualChange { get; } = new BaseOption<bool>(false, true);

        internal ColorPoint(int sample,HSLColor hslcolor,RGBColor rgbColor)
        {
            HSLColor = hslcolor;
            RGBColor = rgbColor;
            Sample = new BaseOption<int>(sample, true);
        }


        public ColorPoint Clone()
        {
            // The object initializer sets Value on the GradualChange option that the field
            // initializer already created, since that property has no setter.
            return new ColorPoint(Sample.Value,HSLColor.Clone(),RGBColor.Clone()){ GradualChange = { Value = GradualChange.Value } };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }

}
