namespace Quaneno.CALVAVO.Core.Rules
{
    /// <summary>
    /// ステップ情報を有した依存関係チェックを行います
    /// </summary>
    /// <typeparam name="T">比較値の型</typeparam>
    internal abstract class AbstractStepRule<T> : AbstractRule<T>
    {
        /// <summary>
        /// ダウンロードステップ情報
        /// </summary>
        public DownloadStep Step
        {
            // The download step that this rule checks against.
            get;
            set;
        }

        /// <summary>
        /// コンストラクタ処理
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        protected AbstractStepRule(CALVAVOProject project) : base(project)
        {
        }
    }
}
