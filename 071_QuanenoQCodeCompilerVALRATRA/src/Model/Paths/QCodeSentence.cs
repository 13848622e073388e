/*
 * A QCodePath that also records whether it is used in the Fg, Bg1 and Bg2 contexts.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
    class QCodeSentence : QCodePath
    {
        public QCodeSentence()
        {
        }
        public bool UsedInFg { get; set; }

        public bool UsedInBg1 { get; set; }

        public bool UsedInBg2 { get; set; }
    }
}
