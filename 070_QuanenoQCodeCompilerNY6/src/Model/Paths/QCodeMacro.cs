/*
 * Macro path that records whether the foreground or either background calls it and which macro ID
 * is current. Its validation replaces QCodePath's: it first reports a reserved name, then uses the
 * reentrancy guardian and validates each step.
 */
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    /// <summary>
    /// マクロパスクラス
    /// </summary>
    internal class QCodeMacro : QCodePath
    {
        private int currentId;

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
        /// マクロの中で現在使われているマクロＩＤ
        /// </summary>
        public int CurrentId
        {
            get
            {
                return currentId;
            }
            set
            {
                currentId = value;
            }
        }


        /// <summary>
        /// 文法チェック
        /// </summary>
        /// <param name="ec">エラー収集先</param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (QCodeReservedNames.Exists(this.Name))
            {
                // Checked before the guardian, so a reserved name is reported on each call, even
                // when the path is then skipped as reentrant.
                ec.Add(this.Location, QCodeErrorId.Path__0__is_reserved_variable_name, this.Name);
            }
            var guardian = provider.GetService<IElementReentrantGuardianService>();
            if (guardian.IsReentrant(this))
            {
                return;
            }
            // Registered before the steps are validated, so a nested validate of this path that
            // the guardian flags returns at once.
            guardian.Add(this);

            for (int i = 0; i < StepsImpl.Count; ++i)
            {
                StepsImpl[i].validate(ec, provider);
            }
        }

        /// <summary>
        /// Refカウントを増やす
        /// </summary>
        public override void AddRefCount(IServiceProvider provider)
        {
            base.AddRefCount(provider);
            // Steps are walked here only while RefCount is at most 1 after the base call.
            if (RefCount > 1)
                return;

            for (int i = 0; i < StepsImpl.Count; ++i)
            {
                StepsImpl[i].calcRefCount(provider);
            }
        }
    }
}
