/*
 * Function path with three stored flags for use from the foreground or either background, which
 * this class only holds. Validation is QCodePath's own, so there is no reserved-name check.
 */
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    /// <summary>
    /// 関数パスクラス
    /// </summary>
    internal class QCodeSentence : QCodePath
    {
        /// <summary>
        /// 前景処理から使用されているか
        /// </summary>
        public bool UsedInFg
        {
            get; set;
        }

        /// <summary>
        /// 背景１処理から使用されているか
        /// </summary>
        public bool UsedInBg1
        {
            get; set;
        }

        /// <summary>
        /// 背景２処理から使用されているか
        /// </summary>
        public bool UsedInBg2
        {
            get; set;
        }

        /// <summary>
        /// 文法チェック
        /// </summary>
        /// <param name="ec">エラー収集先</param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
        }

        /// <summary>
        /// Refカウントを増やす
        /// </summary>
        public override void AddRefCount(IServiceProvider provider)
        {
            base.AddRefCount(provider);
            // Steps are walked only while RefCount is at most 1 after the base call; later
            // references skip this loop.
            if (RefCount > 1)
                return;

            for (int i = 0; i < StepsImpl.Count; ++i)
            {
                StepsImpl[i].calcRefCount(provider);
            }
        }
    }

}
