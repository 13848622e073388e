/*
 * Lists flash sizes whose underlying values are the byte counts themselves: each Mb member is a
 * power of two, from Mb2 = 0x00200000 (2 × 1024 × 1024 = 2,097,152) up to Mb512 = 0x20000000, and
 * Auto is zero.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the FlashSizeType enumeration.
	/// </summary>
    public enum FlashSizeType {
        [Description("Auto")]
        Auto = 0x0,
        [Description("2Mb")]
        Mb2 = 0x00200000,
        [Description("4Mb")]
        Mb4 = 0x00400000,
        [Description("8Mb")]
        Mb8 = 0x00800000,
        [Description("16Mb")]
        Mb16 = 0x01000000,
        [Description("32Mb")]
        Mb32 = 0x02000000,
        [Description("64Mb")]
        Mb64 = 0x04000000,
        [Description("128Mb")]
        Mb128 = 0x08000000,
        [Description("256Mb")]
        Mb256 = 0x10000000,
        [Description("512Mb")]
        Mb512 = 0x20000000,

        // The sizes of the ISP dialog, largest first.
        Size_0Mbit = Auto,
        /// <summary>
        /// Each alias below shares its number with an Mb member; for example, Mem16MBytes equals
        /// Mb2. ToString or Enum.GetName may therefore return either name for that value.
        /// </summary>
        Mem16MBytes = Mb2,
        Mem32MBytes = Mb4,
        Mem64MBytes = Mb8,
        Mem128MBytes = Mb16,
        Mem256MBytes = Mb32,
        Mem512MBytes = Mb64,
        Mem1024MBytes = Mb128,
        Mem2048MBytes = Mb256,
        Mem4096MBytes = Mb512,
    }
}
