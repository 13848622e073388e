/*
 * Sixteen-bit codes for the kinds of Generalplus action, read for display through their
 * Description attributes. Multi has the high bit set, which keeps it apart from the single-action
 * codes.
 */
using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    enum GeneralplusActionType : ushort
    {
        [Description("Level Control")]
        LevelControl = 0x0001,

        [Description("Ramp")]
        Ramp = 0x0002,

        [Description("Flashing")]
        Flashing = 0x0003,

        [Description("SCurver")]
        SCurver = 0x0004,

        [Description("Auto Talk By Envelope")]
        AutoTalkByEnvelope = 0x0005,

        [Description("Random")]
        Random = 0x0007,

        /// <summary>
        /// AutoTalkByLevel (0x15) and AutoTalkByPower (0x25) share the low nibble 5 with
        /// AutoTalkByEnvelope (0x05).
        /// </summary>
        [Description("Auto Talk By Level")]
        AutoTalkByLevel = 0x0015,

        [Description("Auto Talk By Power")]
        AutoTalkByPower = 0x0025,

        /// <summary>
        /// Multi action type
        /// </summary>
        [Description("Multi Action")]
        Multi = 0x8001,

        Unknown = 0xFFFF,
    }
}
