/*
 * Sets up a new project of this kind by running the shared base initialization and then adding one
 * more step, of the Chorus table type. Only Initialize is overridden, so the background tab
 * switching is inherited unchanged from the base class.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using GuiViewModel = Quaneno.QSpeech.Gui.ViewModel;
using Window = System.Windows.Window;

namespace Quaneno.QSpeech.Command
{
    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 新規作成処理（フレーズブレンド）
    /// </summary>
    internal class NY3BBNewCommand : NY3NewCommand
    {
        #region Public Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        public NY3BBNewCommand(GuiViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        /// <param name="newProject">新規作成フラグ</param>
        public NY3BBNewCommand(GuiViewModel viewModel, System.Boolean newProject)
            : base(viewModel, newProject)
        {
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// プロジェクトの初期化
        /// </summary>
        protected override void Initialize()
        {
            // Runs first, so the Chorus step is added after the base has set up the project and
            // added its voice section and OKY1 step.
            base.Initialize();

            this.ViewModel.QSpeechProject.AddStep(StepTableType.Chorus, 0, null);
        }

        #endregion Protected Methods
    }
}
