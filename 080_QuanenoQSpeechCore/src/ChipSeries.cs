/*
 * Lists the chip series, each with display text in its Description attribute. Unknow is pinned to
 * -1, so the other members count up implicitly from 0: NY3AA is 0, NY3AD1 is 5 and the last
 * member, IxbeZo, is 29. Inserting or reordering a member shifts every value after it. Display
 * text is not unique: NY3BB, NY3BC, NY3BD and NY3BD_VIRTUAL_BODY all show NY3B, and the C and D
 * groups repeat NY3C and NY3D, so a caption cannot be mapped back to one member.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum ChipSeries
    {
        Unknow = -1,
        [Description("NY3AxxxA")]
        NY3AA,
        [Description("NY3AxxxB")]
        NY3AB,
        [Description("NY3AxxxC")]
        NY3AC,
        [Description("NY3AxxxD")]
        NY3AD,
        [Description("NY3AxxxE")]
        NY3AE,

        [Description("NY3AxxxD1")]
        NY3AD1,
        [Description("NY3AxxxE1")]
        NY3AE1,
        [Description("NY3BxxxA")]
        NY3BA,
        [Description("NY3B")]
        NY3BB,
        [Description("NY3B")]
        NY3BC,
        [Description("NY3B")]
        NY3BD,
        [Description("NY3CxxxA")]
        NY3CA,
        [Description("NY3C")]
        NY3CB,
        [Description("NY3C")]
        NY3CC,

        /// <summary>
        /// Declared after NY3CC, so its value is 14, away from NY3BD's 10.
        /// </summary>
        [Description("NY3B")]
        NY3BD_VIRTUAL_BODY,
        [Description("NY3DxxxA")]
        NY3DA,
        [Description("NY3D")]
        NY3DB,
        [Description("NY3D")]
        NY3DC,

        [Description("NY3PxxxA")]
        NY3PA,
        [Description("NY3PxxxB")]
        NY3PB,
        [Description("NY3PxxxC")]
        NY3PC,
        [Description("NY3PxxxJ")]
        NY3PJ,
        [Description("NY3PxxxD")]
        NY3PD,
        [Description("NY3PxxxE")]
        NY3PE,

        [Description("NY3L")]
        NY3LA,

        [Description("NY3M")]
        NY3MA,
        [Description("NY3W")]
        NY3WA,

        [Description("NY4A")]
        NY4AB,
        [Description("NY4B")]
        NY4BB,

        [Description("NY5Q")]
        IxbeZo
    }
}
