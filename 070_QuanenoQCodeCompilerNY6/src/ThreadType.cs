using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// The thread a step runs in: the foreground path or one of the two background paths. The
    /// QcText names are the script spellings.
    /// </summary>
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
