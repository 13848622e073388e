using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// The script text matches the member name exactly.
    /// </summary>
    internal enum LvdSelect
    {
        [QcText("LVD1")]
        LVD1,

        [QcText("LVD2")]
        LVD2,
        // Names the chip compilers (068-072) and the editor (076) use.
        LVD_AP3,
        Set1,
    }
}
