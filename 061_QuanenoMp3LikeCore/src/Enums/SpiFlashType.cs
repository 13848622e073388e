/*
 * Lists the SPI flash choices, each carrying a Description attribute with its display text, from
 * two generic sizes to named parts.
 */
using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    public enum SpiFlashType
    {
        /// <summary>
        /// Value zero, so a default-initialised field holds this entry.
        /// </summary>
        [Description("Unknow")]
        Unknow = 0,

        [Description("2Mb")]
        Megabit2 = 1,

        [Description("4Mb")]
        Megabit4 = 2,

        [Description("N25Q004AS8")]
        N25Q004As8 = 3,

        [Description("N25Q008AS8")]
        N25Q008As8 = 4,

        [Description("N25Q016BS8")]
        N25Q016Bs8 = 5,

        [Description("N25Q032CS8")]
        N25Q032Cs8 = 6,

        [Description("N25Q064AD8")]
        N25Q064Ad8 = 7,

        [Description("N25Q128AD8")]
        N25Q128Ad8 = 8,
    }
}
