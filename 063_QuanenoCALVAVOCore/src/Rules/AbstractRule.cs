namespace Quaneno.CALVAVO.Core.Rules
{
    using Quaneno.Globalization;

    /// <summary>
    /// プロジェクトの依存関係チェックします。
    /// </summary>
    internal abstract class AbstractRule<T> : IRule
    {
        /// <summary>
        /// プロジェクト
        /// </summary>
        protected CALVAVOProject Project
        {
            get;
            private set;
        }

        /// <summary>
        /// 比較対象値（比較値と異なるならNG）
        /// </summary>
        public T ExValue
        {
            // When the checked value differs from ExValue, the rule gives NG.
            get;
            set;
        }

        /// <summary>
        /// 比較値（比較対象値と等しいならOK）
        /// </summary>
        public T Value
        {
            // When Value equals ExValue, the rule gives OK.
            get;
            set;
        }

        /// <summary>
        /// このオブジェクトに紐付くオプションオブジェクト
        /// </summary>
        public OptionBase<T> Option
        {
            // The option this rule is attached to, whose value the rule may read or set.
            get;
            set;
        }

        /// <summary>
        /// 値のチェックを行う処理
        /// </summary>
        /// <returns>判定結果</returns>
        public abstract bool Excuse();

        /// <summary>
        /// コンストラクタ処理
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        protected AbstractRule(CALVAVOProject project)
        {
            // The project is fixed at construction so that rules can look at other settings of the
            // same project.
            this.Project = project;
        }
    }
}
