/*
 * Sixteen-bit codes for the kinds of multi action, each with a Description for display text.
 * Unknown is 0xFFFF, as in GeneralplusActionType.
 */
using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    enum MultiGeneralplusActionType : ushort
    {
        [Description("Color Flyer By Track")]
        ColorFlyerByTrack = 0x0002,

        [Description("Color Flyer By Envelop")]
        ColorFlyerByEnvelop = 0x0003,

        [Description("Power Meter")]
        PowerMeter = 0x00A1,

        [Description("LED Magician")]
        LEDMagician = 0x00A2,

        [Description("Unknown")]
        Unknown = 0xFFFF
    }
}
