/*
 * Sets up a new project of this kind from the shared base initialization. It then adds a mute
 * section at position 0 and sets every pin's Range and the POPSentence value to -1. The mute
 * section's second argument is the default play speed that ChipFactory derives from the same
 * project.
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
    /// 新規作成処理（クロスフェード）
    /// </summary>
    internal class NY3CBNewCommand : NY3NewCommand
    {
        #region Public Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        public NY3CBNewCommand(GuiViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        /// <param name="newProject">新規作成フラグ</param>
        public NY3CBNewCommand(GuiViewModel viewModel, System.Boolean newProject)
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
            // Must run first so these changes land on the project that the base has just set up.
            base.Initialize();

            //Silence
            this.ViewModel.QSpeechProject.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(this.ViewModel.QSpeechProject));

            //Silent
            foreach (var pin in this.ViewModel.QSpeechProject.Pins)
            {
                // Applied to each entry in Pins; an empty Pins collection leaves nothing to change
                // here.
                pin.Value.Range.Value = -1;
            }
            this.ViewModel.QSpeechProject.Sentences.POPSentence.Value = -1;
        }

        #endregion Protected Methods
    }
}
