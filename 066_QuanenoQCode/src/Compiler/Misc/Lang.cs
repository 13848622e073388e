using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Message language options, spelled as locale names in scripts.
    /// </summary>
    internal enum Lang
    {
        [QcText("en_US")]
        EN_US,

        [QcText("zh_TW")]
        ZH_TW,

        [QcText("zh_CN")]
        ZH_CN,
        // Names the chip compilers (068-072) and the editor (076) use.
        Chinese,
    }
}
