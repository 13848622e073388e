/*
 * Snaps each RGB channel down to the nearest fixed brightness level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter.Services.impl
{
    internal class NX1ColorLedMapping : IColorLedValueMapping
    {
        private static IEnumerable<int> DefaultTable = new int[] { 255, 191, 127, 77, 47, 20, 10, 5, 0 };

        public Tuple<int, int, int> Convert(int R, int G, int B)
        {
            IEnumerable<int> table = DefaultTable;
            // Picks the first level not above the value, scanning the table in descending order:
            // 200 gives 191, 255 stays 255, and 3 gives 0. A negative value matches no level, and
            // First throws.
            Func<int, int> toLevel = value => table.First(level => value >= level);
            return new Tuple<int, int, int>(toLevel(R), toLevel(G), toLevel(B));
        }
    }
}
