/*
 * Sets up a new project of this kind that fills two pages. After the shared base initialization it
 * adds a Mix step and a mute section to the first page, then a Voice step and a Mix step to the
 * second. It ends by setting the per-pin ranges and the POPSentence value of both pages to -1.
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
    /// 新規作成処理（固定文章＋フレーズブレンド）
    /// </summary>
    internal class NY3DBNewCommand : NY3NewCommand
    {
        #region Public Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        public NY3DBNewCommand(GuiViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        /// <param name="newProject">新規作成フラグ</param>
        public NY3DBNewCommand(GuiViewModel viewModel, System.Boolean newProject)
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
            // Runs first so everything below is added on top of the project the base has just set
            // up with its voice section and OKY1 step.
            base.Initialize();

            this.ViewModel.QSpeechProject.AddStep(StepTableType.Mix, 0, null);
            this.ViewModel.QSpeechProject.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(this.ViewModel.QSpeechProject));
            // The _Page2 variants add to the second page, in the order Voice then Mix, each at
            // position 0 with no extra argument.
            this.ViewModel.QSpeechProject.AddStep_Page2(StepTableType.Voice, 0, null);
            this.ViewModel.QSpeechProject.AddStep_Page2(StepTableType.Mix, 0, null);

            //Silent
            foreach (var pin in this.ViewModel.QSpeechProject.Pins)
            {
                pin.Value.Range.Value = -1;
            }
            this.ViewModel.QSpeechProject.Sentences.POPSentence.Value = -1;

            //Silent
            foreach (var pin in this.ViewModel.QSpeechProject.Pins)
            {
                // A second pass over the same Pins, this time on Range_2nd, paired with the
                // Sentences_Page2 value set below.
                pin.Value.Range_2nd.Value = -1;
            }
            this.ViewModel.QSpeechProject.Sentences_Page2.POPSentence.Value = -1;
        }

        #endregion Protected Methods
    }
}
