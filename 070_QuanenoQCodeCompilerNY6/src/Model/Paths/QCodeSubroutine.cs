/*
 * Subroutine path that stores whether it writes stack level 4 or level 5 and whether the
 * foreground or either background uses it. Validation runs QCodePath's step checks first, then
 * reports an error when both stack levels are flagged.
 */
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    /// <summary>
    /// サブルーチンパスクラス
    /// </summary>
    internal class QCodeSubroutine : QCodePath
    {
        /// <summary>
        /// level4 and level5 start false and are set through UseLevel4 and UseLevel5; only validate
        /// reads them together.
        /// </summary>
        private bool level4 = false;
        private bool level5 = false;
        /// <summary>
        /// The three usage flags are plain stored values with no logic in this class.
        /// </summary>
        private bool usedInFg = false;
        private bool usedInBg1 = false;
        private bool usedInBg2 = false;

        /// <summary>
        /// レベル４を使用しているか
        /// </summary>
        public bool UseLevel4
        {
            get
            {
                return level4;
            }
            set
            {
                level4 = value;
            }
        }

        /// <summary>
        /// レベル５を使用しているか
        /// </summary>
        public bool UseLevel5
        {
            get
            {
                return level5;
            }
            set
            {
                level5 = value;
            }
        }

        /// <summary>
        /// Usedインフォメーション報告
        /// </summary>
        public bool UsedInFg
        {
            get
            {
                return usedInFg;
            }
            set
            {
                usedInFg = value;
            }
        }
        /// <summary>
        /// Usedインフォメーション報告
        /// </summary>
        public bool UsedInBg1
        {
            get
            {
                return usedInBg1;
            }
            set
            {
                usedInBg1 = value;
            }
        }
        /// <summary>
        /// Usedインフォメーション報告
        /// </summary>
        public bool UsedInBg2
        {
            get
            {
                return usedInBg2;
            }
            set
            {
                usedInBg2 = value;
            }
        }

        /// <summary>
        /// 文法チェック
        /// </summary>
        /// <param name="ec">エラー収集先</param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The base call may return early when the guardian flags the path as reentrant, but
            // the stack-level check below still runs, so the error can be added on every validate
            // call.
            base.validate(ec, provider);

            // レベル４とレベル５が同時に使われていたらエラー
            if (level4 && level5)
            {
                ec.Add(this.Location, QCodeErrorId.Writing_at_both_STACK_Level4_And_Level5_is_improper_in_subroutine, new object[] { });
            }
        }
    }
}
