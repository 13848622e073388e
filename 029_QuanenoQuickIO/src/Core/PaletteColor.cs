/*
 * Plain data holders for palette colour tables: hue, saturation and value tables, each mapping
 * ushort keys to doubles. The multi variant adds ValueArrays, a ushort-keyed set of further value
 * tables. Every constructor starts each table empty, and each table can be replaced through its
 * internal setter.
 */
using System.Collections.Generic;

namespace Quaneno.Quick_IO.Core
{
    internal class CirclePaletteColor
    {
        internal Dictionary<ushort, double> HueArray { get; set; }

        internal Dictionary<ushort, double> SaturationArray { get; set; }

        internal Dictionary<ushort, double> ValueArray { get; set; }

        internal CirclePaletteColor()
        {
            SaturationArray = new Dictionary<ushort, double>();
            ValueArray = new Dictionary<ushort, double>();
            HueArray = new Dictionary<ushort, double>();
        }
    }

    internal class MultiCirclePaletteColor : CirclePaletteColor
    {
        internal Dictionary<ushort, Dictionary<ushort, double>> ValueArrays { get; set; }

        internal MultiCirclePaletteColor()
        {
            ValueArrays = new Dictionary<ushort, Dictionary<ushort, double>>();
        }
    }
}
