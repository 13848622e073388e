/*
 * Thread kinds, each tagged with QcText. FG is 0, so default(ThreadType) is FG, not UNKNOWN, which
 * is -1.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal enum ThreadType
    {
        [QcText("unknown")]
        UNKNOWN = -1,

        [QcText("path")]
        FG = 0,

        [QcText("background")]
        BG1 = 1,

        [QcText("background2")]
        BG2 = 2
    }
}
