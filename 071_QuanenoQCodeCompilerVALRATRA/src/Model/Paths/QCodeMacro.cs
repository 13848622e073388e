/*
 * Extends QCodePath with a settable CurrentId and three flags recording use in the Fg, Bg1 and Bg2
 * contexts.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
    internal class QCodeMacro : QCodePath
    {
        private int currentId;

        public QCodeMacro()
        {
        }

        public int CurrentId {
            get { return currentId; }
            set { currentId = value; }
        }

        public bool UsedInFg { get; set; }

        public bool UsedInBg1 { get; set; }

        public bool UsedInBg2 { get; set; }
    }
}
