/*
 * Translates pin output settings between the core library's Mc.MicronPinOutputType and the
 * compiler's PinOutputMode. Each of the ten named settings maps to the member of the same name on
 * the other side. Anything else, including each enum's UNKNOWN and any undefined numeric value,
 * becomes UNKNOWN. The two methods mirror each other, so a named setting survives a round trip
 * unchanged.
 */
using Mc = Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal static class EnumConverter
    {
        /// <summary>
        /// A value cast from an integer that matches none of the ten named members reaches the
        /// default branch instead of throwing, so callers must check the result for UNKNOWN.
        /// </summary>
        public static PinOutputMode ConvertToPinOutputMode(Mc.MicronPinOutputType value)
        {
            switch (value)
            {
                case Mc.MicronPinOutputType.NORMAL:
                    return PinOutputMode.NORMAL;
                case Mc.MicronPinOutputType.LARGE_SINK:
                    return PinOutputMode.LARGE_SINK;
                case Mc.MicronPinOutputType.LARGE_SINK_33:
                    return PinOutputMode.LARGE_SINK_33;
                case Mc.MicronPinOutputType.LARGE_SINK_50:
                    return PinOutputMode.LARGE_SINK_50;
                case Mc.MicronPinOutputType.LARGE_SINK_80:
                    return PinOutputMode.LARGE_SINK_80;
                case Mc.MicronPinOutputType.CONST_SINK:
                    return PinOutputMode.CONST_SINK;
                case Mc.MicronPinOutputType.CONST_SINK_33:
                    return PinOutputMode.CONST_SINK_33;
                case Mc.MicronPinOutputType.CONST_SINK_50:
                    return PinOutputMode.CONST_SINK_50;
                case Mc.MicronPinOutputType.CONST_SINK_66:
                    return PinOutputMode.CONST_SINK_66;
                case Mc.MicronPinOutputType.CONST_SINK_80:
                    return PinOutputMode.CONST_SINK_80;
                default:
                    return PinOutputMode.UNKNOWN;
            }
        }

        /// <summary>
        /// Reverse of ConvertToPinOutputMode: PinOutputMode.CONST_SINK_66 gives
        /// Mc.MicronPinOutputType.CONST_SINK_66, while PinOutputMode.UNKNOWN reaches the default
        /// branch and gives the core UNKNOWN.
        /// </summary>
        public static Mc.MicronPinOutputType ConvertToPinOutputType(PinOutputMode value)
        {
            switch (value)
            {
                case PinOutputMode.NORMAL:
                    return Mc.MicronPinOutputType.NORMAL;
                case PinOutputMode.LARGE_SINK:
                    return Mc.MicronPinOutputType.LARGE_SINK;
                case PinOutputMode.LARGE_SINK_33:
                    return Mc.MicronPinOutputType.LARGE_SINK_33;
                case PinOutputMode.LARGE_SINK_50:
                    return Mc.MicronPinOutputType.LARGE_SINK_50;
                case PinOutputMode.LARGE_SINK_80:
                    return Mc.MicronPinOutputType.LARGE_SINK_80;
                case PinOutputMode.CONST_SINK:
                    return Mc.MicronPinOutputType.CONST_SINK;
                case PinOutputMode.CONST_SINK_33:
                    return Mc.MicronPinOutputType.CONST_SINK_33;
                case PinOutputMode.CONST_SINK_50:
                    return Mc.MicronPinOutputType.CONST_SINK_50;
                case PinOutputMode.CONST_SINK_66:
                    return Mc.MicronPinOutputType.CONST_SINK_66;
                case PinOutputMode.CONST_SINK_80:
                    return Mc.MicronPinOutputType.CONST_SINK_80;
                default:
                    return Mc.MicronPinOutputType.UNKNOWN;
            }
        }
    }
}
