/*
 * POV sequence order for LED strips, with QcText text forms.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Model
{
    internal enum LedStrPOVSequence
    {
        [QcText("Normal")]
        NORMAL,
        [QcText("Reverse")]
        REVERSE
    }
}
