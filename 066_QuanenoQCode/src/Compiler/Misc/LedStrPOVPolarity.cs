/*
 * POV polarity choices for LED strips; each QcText attribute gives the member's text form.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    internal enum LedStrPOVPolarity
    {
        [QcText("Positive")]
        POSITIVE,
        [QcText("Negative")]
        NEGATIVE,
        [QcText("Disable")]
        DISABLE,
    }
}
