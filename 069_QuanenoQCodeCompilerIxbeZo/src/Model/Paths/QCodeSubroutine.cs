/*
 * Describes a subroutine path: two flags say whether it uses level 4 or level 5, and three say
 * whether FG, BG1 or BG2 uses it. Validation adds an error when both level flags are set.
 */
using System;
using Quaneno.QCode.Syntax;
using System.Xml.Serialization;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
    /// <summary>
    /// サブルーチン
    /// </summary>
    class QCodeSubroutine : QCodePath
    {
        /// <summary>
        /// レベル4を使用するか
        /// </summary>
        private bool level4;
        /// <summary>
        /// レベル5を使用するか
        /// </summary>
        private bool level5;

        /// <summary>
        /// FGで使用
        /// </summary>
        private bool usedInFg;
        /// <summary>
        /// BG1で使用
        /// </summary>
        private bool usedInBg1;
        /// <summary>
        /// BG2で使用
        /// </summary>
        private bool usedInBg2;
        


        
        
        /// <summary>
        /// 初期化する
        /// </summary>
        public QCodeSubroutine()
            : base()
        { 
            
        }

        /// <summary>
        /// レベル4を使用するか
        /// </summary>
        public bool UseLevel4
        {
            get { return level4; }
            set { level4 = value; }
        }

        /// <summary>
        /// レベル5を使用するか
        /// </summary>
        public bool UseLevel5
        {
            get { return level5; }
            set { level5 = value; }
        }

        /// <summary>
        /// FGで使用
        /// </summary>
        public bool UsedInFg
        {
            get { return usedInFg; }
            set { usedInFg = value; }
        }

        /// <summary>
        /// BG1で使用
        /// </summary>
        public bool UsedInBg1
        {
            get { return usedInBg1; }
            set { usedInBg1 = value; }
        }

        /// <summary>
        /// BG2で使用
        /// </summary>
        public bool UsedInBg2
        {
            get { return usedInBg2; }
            set { usedInBg2 = value; }
        }

        /// <summary>
        /// Runs the base checks first, then the level check, so both sets of errors are collected.
        /// </summary>
        public override void validate(IServiceProvider provider)
        {
            base.validate(provider);
            // Having exactly one level, or neither, passes. Having both levels at once is the only
            // case this class reports.
            if (level4 && level5)
            {
                // The error goes to the IErrorCollect service at this path's Location, and
                // validation goes on without throwing.
                provider.GetService<IErrorCollect>().Add(Location, QCodeErrorId.E467_INVALID_DIREC_MANY_LEVEL_ROUTINE_IN_SAME_TARGET);

            }
        }
    }
}
