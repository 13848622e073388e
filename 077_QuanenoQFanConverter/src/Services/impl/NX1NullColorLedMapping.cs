/*
 * Color mapping that passes R, G and B through unchanged.
 */
using System;

namespace Quaneno.QFan.Converter.Services.impl
{
    internal class NX1NullColorLedMapping : IColorLedValueMapping
    {
        public Tuple<int, int, int> Convert(int R, int G, int B)
        {
            return new Tuple<int, int, int>(R, G, B);
        }
    }
}
