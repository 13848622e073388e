/*
 * A QCodePath with five independent boolean flags, two level switches and three recording use in
 * Fg, Bg1 and Bg2. Each is a plain field behind a property with no checks or side effects.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
    internal class QCodeSubroutine : QCodePath
    {
        private bool level4;
        private bool level5;
        private bool usedInFg;
        private bool usedInBg1;
        private bool usedInBg2;

        public QCodeSubroutine()
        {
        }

        /// <summary>
        /// Both level flags can be true at once; nothing here makes them exclusive.
        /// </summary>
        public bool UseLevel4 {
            get { return level4; }
            set { level4 = value; }
        }

        public bool UseLevel5 {
            get { return level5; }
            set { level5 = value; }
        }

        public bool UsedInFg {
            get { return usedInFg; }
            set { usedInFg = value; }
        }

        public bool UsedInBg1 {
            get { return usedInBg1; }
            set { usedInBg1 = value; }
        }

        public bool UsedInBg2 {
            get { return usedInBg2; }
            set { usedInBg2 = value; }
        }
    }
}
