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
    /// 新規作成処理（固定文章音声）
    /// </summary>
    internal class NY3ABNewCommand : NY3NewCommand
    {
        #region Public Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        public NY3ABNewCommand(GuiViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        /// <param name="newProject">新規作成フラグ</param>
        public NY3ABNewCommand(GuiViewModel viewModel, System.Boolean newProject)
            : base(viewModel, newProject)
        {
        }

        #endregion Public Constructors
    }
}
