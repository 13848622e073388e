using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Chip model identifiers. The numeric values are not in declaration order, and the ranges
    /// group by family: NY3 sits at 0x3000, NY4Q at 0x4100, NX at 0xA000 and the flash parts at
    /// 0xF000. Each value must stay as declared. Renumbering or reordering would change any id that
    /// has already been stored or compared.
    /// </summary>
    public enum OtpId
    {
        NY1P207A = 4096,
        NY2P010A = 8192,
        NY3P010A = 12288,
        NY3P016A = 12289,
        NY3P035A = 12290,
        NY3P065A = 12291,
        NY3P087A = 12292,
        NY3P115A = 12293,
        NY3P005B = 12308,
        NY3P005J = 12314,
        NY3P010B = 12294,
        NY3P010J = 12315,
        NY3P016B = 12295,
        NY3P016J = 12316,
        NY3P035B = 12296,
        NY3P065B = 12297,
        NY3P087B = 12298,
        NY3P115B = 12299,
        NY3P035J = 12310,
        NY3P065J = 12309,
        NY3P087J = 12312,
        NY3P115J = 12313,
        /// <summary>
        /// These Description labels add a suffix to the member name. For example, NY3M016A is
        /// labelled "NY3M016AE8". Members without a Description attribute carry no separate label.
        /// </summary>
        [Description("NY3M016AE8")] NY3M016A = 12300,
        [Description("NY3M035AE8")] NY3M035A = 12301,
        [Description("NY3M065AE8")] NY3M065A = 12302,
        [Description("NY3M016BE8")] NY3M016B = 12317,
        [Description("NY3M035BE8")] NY3M035B = 12318,
        [Description("NY3M065BE8")] NY3M065B = 12311,
        [Description("NY3M087BE8")] NY3M087B = 12319,
        [Description("NY3W010AS8")] NY3W010A = 12303,
        [Description("NY3W016AS8")] NY3W016A = 12304,
        [Description("NY3W035AS8")] NY3W035A = 12305,
        [Description("NY3W065AS8")] NY3W065A = 12306,
        [Description("NY3W087AS8")] NY3W087A = 12307,
        NY3P016C = 12322,
        NY3P035C = 12323,
        NY3P065C = 12320,
        NY3P087C = 12324,
        NY3P115C = 12321,
        NY3P010D = 12329,
        NY3P016D = 12325,
        NY3P035D = 12326,
        NY3P007E = 12333,
        NY3P013E = 12330,
        NY3P021E = 12331,
        NY3P043E = 12332,
        NY3P086E = 12334,

        /// <summary>
        /// The NY4P group is at 0x4000 and runs from 16384, with gaps. NY4P165A is 16390 while
        /// NY4P065B is 16389, so declaration order does not follow value order.
        /// </summary>
        NY4P005A = 16384,
        NY4P018A = 16385,
        NY4P045A = 16386,
        NY4P065A = 16387,
        NY4P105A = 16388,
        NY4P165A = 16390,
        NY4P065B = 16389,
        NY4P005J = 16397,
        NY4P018J = 16394,
        NY4P045J = 16392,
        NY4P065J = 16393,
        NY4P085J = 16391,
        NY4P105J = 16395,
        NY4P165J = 16396,
        NY4P018C = 16399,
        NY4P045C = 16398,
        NY4P065C = 16400,
        NY4P085C = 16402,
        NY4P105C = 16401,

        /// <summary>
        /// The NY4Q group starts at 16640 (0x4100), which is one 256 block above NY4P.
        /// </summary>
        NY4Q020A = 16640,
        NY4Q026A = 16646,
        NY4Q040A = 16641,
        NY4Q046A = 16647,
        NY4Q060A = 16642,
        NY4Q080A = 16648,
        NY4Q092A = 16643,
        NY4Q160A = 16649,
        NY4Q172A = 16644,
        NY4Q342A = 16645,

        NY5P025A = 20480,
        NY5P055A = 20482,
        NY5P085A = 20481,
        NY5P185A = 20483,
        NY5P345A = 20484,
        NY5P520A = 20485,
        NY5P720A = 20486,
        NY5P025B = 20496,
        NY5P055B = 20497,
        NY5P085B = 20498,
        NY5P185B = 20499,
        NY5P025J = 20487,
        NY5P055J = 20488,
        NY5P085J = 20489,
        NY5P185J = 20490,
        NY5P345J = 20491,
        NY5P520J = 20492,
        NY5P720J = 20493,
        NY5P1K0J = 20495,
        NY5P1K2J = 20494,

        /// <summary>
        /// The NY5Q group starts at 0x5100 and is interleaved. NY5Q020A is the base at 20736, while
        /// NY5Q010A is 20752.
        /// </summary>
        NY5Q010A = 20752,
        NY5Q016A = 20753,
        NY5Q019A = 20737,
        NY5Q020A = 20736,
        NY5Q026A = 20746,
        NY5Q030A = 20747,
        NY5Q036A = 20754,
        NY5Q039A = 20743,
        NY5Q040A = 20738,
        NY5Q046A = 20748,
        NY5Q050A = 20739,
        NY5Q060A = 20740,
        NY5Q070A = 20755,
        NY5Q079A = 20758,
        NY5Q080A = 20741,
        NY5Q082A = 20749,
        NY5Q092A = 20742,
        NY5Q132A = 20750,
        NY5Q140A = 20756,
        NY5Q159A = 20759,
        NY5Q160A = 20751,
        NY5Q172A = 20744,
        NY5Q272A = 20757,
        NY5Q342A = 20745,

        NY6P025J = 24578,
        NY6P055J = 24579,
        NY6P085J = 24580,
        NY6P185J = 24576,
        NY6P345J = 24581,
        NY6P025A = 24583,

        NY7P021A = 28677,
        NY7P065A = 28675,
        NY7P087A = 28672,
        NY7P170A = 28673,
        NY7P345A = 28674,
        NY7P520A = 28676,

        /// <summary>
        /// The NY8 groups split by high byte: NY8A and NY8B at 0x8000, NY8T at 0x8100, NY8E and
        /// NY8F9003 at 0x8200, and NY8LP at 0x8300.
        /// </summary>
        NY8A050D = 32791,
        NY8A050E = 32801,
        NY8A050E1 = 32821,
        NY8A051A = 32768,
        NY8A051B = 32774,
        NY8A051C = 32772,
        NY8A051D = 32781,
        NY8A051E = 32787,
        NY8A051F = 32788,
        NY8A051G = 32794,
        NY8A051H = 32805,
        NY8A051H1 = 32813,
        NY8A051J = 32814,
        NY8A051K = 32815,
        NY8A051L = 32816,
        NY8A052E = 32810,
        NY8A053A = 32769,
        NY8A053B = 32775,
        NY8A053D = 32782,
        NY8A053E = 32789,
        NY8A054A = 32783,
        NY8A054D = 32785,
        NY8A054E = 32798,
        NY8A054E1 = 32819,
        NY8A056A = 32770,
        NY8AE51D = 32793,
        NY8AE51F = 32773,
        NY8B060D = 32799,
        NY8B060E = 32804,
        NY8B060F = 32824,
        NY8B061D = 32796,
        NY8B061E = 32780,
        NY8B061F = 32822,
        NY8B062A = 32790,
        NY8B062B = 32792,
        NY8B062D = 32786,
        NY8B062E = 32771,
        NY8B062F = 32809,
        NY8B062F1 = 32817,
        NY8B071A = 32777,
        NY8B072A = 32778,
        NY8BE62D = 32800,
        NY8BE64A = 32807,
        NY8BM61D = 32811,
        NY8BM62D = 32797,
        NY8BM72A = 32795,
        NY8BM84A = 32812,
        NY8F1241 = 32823,
        NY8F2241 = 32820,
        NY8F2481 = 32818,

        NY8TM52D = 33024,
        NY8TM53D = 33028,
        NY8TE64A = 33025,
        NY8TM64A = 33027,

        NY8LP05A = 33537,
        NY8LP05B = 33536,
        NY8LP08A = 33540,
        NY8LP10A = 33538,
        NY8LP10B = 33541,
        NY8LP11A = 33539,

        NY8E9003 = 33280,
        NY8F9003A = 33281,

        /// <summary>
        /// NY9 ids are spread across 0x9000 to 0x9500 rather than forming one run. For example,
        /// NY9UP02A is 38144, which is 0x9500.
        /// </summary>
        NY9UP64A = 36864,
        NY9UP01A = 37120,
        NY9UP02A = 38144,
        NY9UP08A = 37632,
        NY9TP16A = 37376,
        NY9TS02A = 37888,

        NX11P21A = 40966,
        NX11P22A = 40960,
        NX13P34A = 40975,
        NX12P44A = 40967,
        NX13P44A = 40973,
        NX12P46A = 40963,
        NX12P54A = 40968,
        NX12P64A = 40969,
        NX13P64A = 40974,
        NX12P88A = 40964,
        NX11M22A = 40970,
        NX11M23A = 40971,
        NX11M24A = 40965,
        NX11M24B = 40961,
        NX11M25A = 40972,
        NX11S21A = 40985,
        NX11S22A = 40986,

        NX12M52A = 40976,
        NX12M53A = 40977,
        NX12M54A = 40978,
        NX12M55A = 40979,
        NX13M52A = 40980,
        NX13M53A = 40981,
        NX13M54A = 40982,
        NX13M55A = 40983,

        NX11FS2HA = 41006,
        NX11FS20A = 40996,
        NX11FS21A = 40989,
        NX11FS22B = 40999,
        NX11FS23A = 40991,

        NX12FS51A = 40987,
        NX13FS51A = 40988,
        NX12FS61A = 41000,
        NX13FS61A = 41001,

        NX12FM52A = 40992,
        NX12FM54A = 40993,
        NX13FM52A = 40994,
        NX13FM54A = 40995,

        NX12FM62A = 41002,
        NX12FM64A = 41003,
        NX13FM62A = 41004,
        NX13FM64A = 41005,

        /// <summary>
        /// The flash parts at 0xF000 all carry Description labels. The P25Q entries are labelled
        /// with their bare names.
        /// </summary>
        [Description("N25Q004AS8")] N25Q004A = 61440,
        [Description("N25Q008AS8")] N25Q008A = 61441,
        [Description("N25Q016AS8")] N25Q016A = 61442,
        [Description("N25Q016BS8")] N25Q016B = 61449,
        [Description("N25Q032AS8")] N25Q032A = 61443,
        [Description("N25Q032CS8")] N25Q032C = 61450,
        [Description("N25Q064AS8")] N25Q064A = 61444,
        [Description("N25Q128AD8")] N25Q128A = 61445,
        [Description("P25Q20H")] P25Q20H = 61447,
        [Description("P25Q40H")] P25Q40H = 61446,
        [Description("P25Q16H")] P25Q16H = 61448,

        /// <summary>
        /// -1 marks a model that is not in this list. It lies outside every family range.
        /// </summary>
        UNKNOWN = -1
    }
}
