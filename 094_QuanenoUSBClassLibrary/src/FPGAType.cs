/*
 * Internal list of FPGA image variants, numbered 0 to 20, with Unknown at -1.
 */
namespace Quaneno.USBClassLibrary
{
    internal enum FPGAType
    {
        Stable = 0  //for single program writer
        ,

        New = 1  //for mix-product writer
        ,

        /// <summary>
        /// 原廠出得第1版
        /// </summary>
        NY8A054E = 2,

        NY8AE51F = 3,

        NY8A053E = 4,

        NY8B062E = 5,

        NY8A051H = 6,

        NY8A053ABD = 7,

        NY8A050E = 8,

        NY8A060D = 9,

        NY8A050D = 10,

        NY8A052E = 11,

        NY8B062F = 12,

        NY8A051H1 = 13,

        NY8A051J = 14,

        NY8A051K = 15,

        NY8A051L = 16,

        NY8B062F1 = 17,

        NY8A054E1 = 18,

        /// <summary>
        /// With no explicit value this follows 18 and becomes 19, and NY8A050E1 becomes 20, so
        /// inserting a member above shifts both.
        /// </summary>
        NY8A051F,

        NY8A050E1,

        Unknown = -1,
    }
}
