/*
 * Byte codes naming the kinds of Daltaza action. Each code carries a Description attribute, and
 * OptionUtil.GetOptionText returns that text. The values are not contiguous.
 */
using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    enum DaltazaActionType : byte
    {
        [Description("Level Control")]
        LevelControl = 0x01,

        [Description("Flashing")]
        Flashing = 0x02,

        [Description("Ramp")]
        Ramp = 0x03,

        [Description("Sin Curve")]
        SinCurve = 0x09,

        [Description("Triangle Curve")]
        TriangleCurve = 0x0A,

        [Description("Energy Curve")]
        EnergyCurve = 0x0C,
        
        /// <summary>
        /// 單色飛水動作程式
        /// </summary>
        [Description("Color Flyer")]
        ColorFlyer = 0x81,

        [Description("Color Envelop")]
        ColorEnvelop = 0x82,

        /// <summary>
        /// Sits at the largest byte value, apart from every listed code.
        /// </summary>
        [Description("Unknown")]
        Unknown = 0xFF,
    }
}
