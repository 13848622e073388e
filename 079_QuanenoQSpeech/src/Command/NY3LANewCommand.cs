/*
 * Sets up a new project of this kind from the shared base initialization, then sets every pin's
 * Range and the POPSentence value to -1. Unlike the cross-fade variant it adds no mute section or
 * extra step of its own. Apart from these values, the project is left as the base builds it.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;
using System.Windows.Forms;
using System.Windows.Threading;
using GuiViewModel = Quaneno.QSpeech.Gui.ViewModel;
using Window = System.Windows.Window;

namespace Quaneno.QSpeech.Command
{
    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 新規作成処理（長音スロットの有る固定文章音声）
    /// </summary>
    internal class NY3LANewCommand : NY3NewCommand
    {
        #region Public Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        public NY3LANewCommand(GuiViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        /// <param name="newProject">新規作成フラグ</param>
        public NY3LANewCommand(GuiViewModel viewModel, System.Boolean newProject)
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
            // Must come first: the -1 values are written to the pins and sentences of the project
            // that the base has just set up.
            base.Initialize();

            //Silent
            foreach (var pin in this.ViewModel.QSpeechProject.Pins)
            {
                pin.Value.Range.Value = -1;
            }
            // Set after the pin loop, and like the pin ranges, it is left at -1 for this variant.
            this.ViewModel.QSpeechProject.Sentences.POPSentence.Value = -1;
        }

        #endregion Protected Methods
    }
}
