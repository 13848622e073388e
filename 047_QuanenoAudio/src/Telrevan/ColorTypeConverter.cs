using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Telrevan
{
    static class ColorTypeConverter
    {
        private static readonly Dictionary<ColorType, byte> COLLECTION = new Dictionary<ColorType, byte>()
        {
            { ColorType.RGB, 0 },
            { ColorType.RBG, 1 },
            { ColorType.GRB, 2 },
            { ColorType.GBR, 3 },
            { ColorType.BRG, 4 },
            { ColorType.BGR, 5 }
        };

        /// <summary>
        /// An unmapped byte reads back as RGB.
        /// </summary>
        internal static ColorType Convert(byte value)
        {
            return COLLECTION.Where(list => list.Value == value).Select(list => list.Key).FirstOrDefault();
        }

        /// <summary>
        /// An unmapped order is written as RGB.
        /// </summary>
        internal static byte Convert(ColorType type)
        {
            return COLLECTION[COLLECTION.ContainsKey(type) ? type : ColorType.RGB];
        }
    }
}
