namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
    /// ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 서브루틴
    /// </summary>
    /// ////////////////////////////////////////////////////////////////////////
    internal class QCodeSubroutine : QCodePath
    {
        /// <summary>
        /// Level flags and context flags are plain storage; the properties below add no checks or
        /// side effects.
        /// </summary>
        private bool level4;
        private bool level5;
        private bool usedInFg;
        private bool usedInBg1;
        private bool usedInBg2;

        public QCodeSubroutine()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether use level4.
        /// </summary>
        /// <value>
        /// true if use level4, false if not.
        /// </value>
        public bool UseLevel4
        {
            get { return level4; }
            set { level4 = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use level5.
        /// </summary>
        /// <value>
        /// true if use level5, false if not.
        /// </value>
        public bool UseLevel5
        {
            get { return level5; }
            set { level5 = value; }
        }

        public bool UsedInFg
        {
            get { return usedInFg; }
            set { usedInFg = value; }
        }

        public bool UsedInBg1
        {
            get { return usedInBg1; }
            set { usedInBg1 = value; }
        }

        public bool UsedInBg2
        {
            get { return usedInBg2; }
            set { usedInBg2 = value; }
        }
    }
}
