/*
 * Number bases, with each member's value equal to its base: Dec is 10, Hex is 16.
 */
using System;

namespace Quaneno.QCode.Wpf.Converter
{
    public enum Radix
    {
        Dec = 10,
        Hex = 16
    }
}
