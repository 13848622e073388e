/*
 * Provides the new-project steps shared by the commands derived from it. Initialize calls New on
 * the project, reloads its last body through GuiFactory, and adds a default voice section and an
 * OKY1 step. Subclasses override Initialize, call it first and then append their own sections,
 * steps and values. BackgroundRun switches the window's tabs on the UI thread while a wait cursor
 * is shown.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using GuiViewModel = Quaneno.QSpeech.Gui.ViewModel;
using Window = System.Windows.Window;

namespace Quaneno.QSpeech.Command
{
    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 新規作成処理（抽象クラス）
    /// </summary>
    internal abstract class NY3NewCommand : absNewCommand
    {
        #region Protected Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        protected NY3NewCommand(GuiViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデルインスタンス</param>
        /// <param name="newProject">新規作成フラグ</param>
        protected NY3NewCommand(GuiViewModel viewModel, System.Boolean newProject)
            : base(viewModel, newProject)
        {
        }

        #endregion Protected Constructors

        #region Protected Methods

        /// <summary>
        /// プロジェクトの初期化
        /// </summary>
        protected override void Initialize()
        {
            this.ViewModel.QSpeechProject.New();

            GuiFactory.ReloadLastBody(this.ViewModel.QSpeechProject);

            this.ViewModel.QSpeechProject.AddVoiceSection(VoiceEncodingFactor.DefaultValue);
            // Added at position 0 with no extra argument; derived commands add their own steps
            // after this one.
            this.ViewModel.QSpeechProject.AddStep(StepTableType.OKY1, 0, null);
        }

        /// <summary>
        /// バックグラウンドでの実行
        /// </summary>
        /// <param name="window">ウィンドウインスタンス</param>
        protected override void BackgroundRun(Window window)
        {
            // The new thread does no work itself: it only queues the delegate on the window's
            // dispatcher and ends. The tab changes therefore run on the UI thread, which WPF
            // requires for Mouse.OverrideCursor and the window.
            Thread thread = new Thread(
                    () =>
                    {
                        // Send is the highest dispatcher priority, so the delegate runs ahead of
                        // other queued work; BeginInvoke returns without waiting for it.
                        window.Dispatcher.BeginInvoke((System.Action)(() =>
                        {
                            // The previous override, possibly null, is kept so it can be restored
                            // after the three tab changes.
                            var oldCursor = Mouse.OverrideCursor;
                            Mouse.OverrideCursor = Cursors.Wait;

                            GuiFactory.ChangeTabItem(window, MenuItemType.Sentences);
                            GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
                            GuiFactory.ChangeTabItem(window, MenuItemType.Information);

                            Mouse.OverrideCursor = oldCursor;
                        }), DispatcherPriority.Send);
                    }
                );
            thread.Start();
        }

        #endregion Protected Methods
    }
}
