/*
 * Maps a PinName to the PinType of the same name once every dot is removed, and to PinType.None
 * when no such name parses.
 */
using System;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QCode.Compiler.Util
{
    internal static class PinType_NYBin_Converter
    {
        public static PinType Convert(PinName pin)
        {
            PinType type;
            if (Enum.TryParse(pin.ToString().Replace(".", ""), out type)) { return type; }
            return PinType.None;
        }
    }
}
