/*
 * Closes the open file. It stops playback and, if there are unsaved edits, asks whether to save
 * them, using the same path choice, access check and Save call as the save commands. Answering No
 * skips saving, but the file is still closed. Cancelling the save dialog, or a failed check or
 * save, returns early and leaves the file open. Closing shuts the two analysis windows, clears the
 * edit flag and the export sync lists, then disposes of TelrevanFile and drops it.
 */
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using System.Windows;
using System.Windows.Forms;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 閉じるコマンドクラス
    /// </summary>
    class CloseCommand : SaveFileCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 閉じるコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public CloseCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, Quaneno.Quick_IO.Core.MenuItemType.Close)
        {

        }
        #endregion
        #region メゾット
        /// <summary>
        /// コマンドを実行する時
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        public override void Execute(object parameter)
        {
            // SQを再生中であった場合は停止
            ViewModel.Player?.Stop();

            // 編集中のフラグが存在する場合
            if (ViewModel.Editing.Value && MessageFactory.MessageBoxShow(ErrorCode.W0002, FormSingleton.MainForm, MessageBoxButton.YesNo, System.IO.Path.GetFileName(ViewModel.TelrevanFile.FilePath)) == MessageBoxResult.Yes)
            {
                #region 保存パスを取得
                // The current path is kept unless the file is not a Telrevan file or its folder no
                // longer exists; in those cases the user picks a new path.
                string savePath = ViewModel.TelrevanFile.FilePath;

                if (!ViewModel.IsTelrevanFile || (ViewModel.IsTelrevanFile && !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(ViewModel.TelrevanFile.FilePath))))
                {
                    #region 保存ファイルの指定ダイアログ初期化
                    InvokeSaveFileDialog saveFileDialog = new InvokeSaveFileDialog
                    {
                        Title = GuiFactory.GetXmlDataProviderString("SaveFile"),
                        Filter = FilterName
                    };

                    // Cancelling the dialog returns before anything is closed, so the document
                    // stays open.
                    if (saveFileDialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    savePath = saveFileDialog.InvokeDialog.FileName;
                    #endregion
                }
                #endregion

                // ファイルの権限があるか確認
                if (SystemInfo.AreAccessRulesProtected(System.IO.Path.ChangeExtension(savePath, EnumEx.GetFileTypeExtension(FileType.QIO))) && !SystemInfo.IsUserAdministrator)
                {
                    // Reached when the QIO-extension form of savePath is protected and the user is
                    // not an administrator; the file stays open.
                    MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK, savePath);
                    return;
                }

                #region データベースに保存
                // データベースに保存
                if(!ViewModel.Save(savePath))
                {
                    // A failed save shows E0004 with the path and returns, so the edits and the
                    // open file are kept.
                    MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK, savePath);
                    return;
                }
                #endregion

                #region ファイルパス更新
                // Save received savePath unchanged, while the stored path is forced to the QIO
                // extension.
                ViewModel.TelrevanFile.FilePath = System.IO.Path.ChangeExtension(savePath, EnumEx.GetFileTypeExtension(FileType.QIO));
                ViewModel.IsTelrevanFile = true;
                // 編集状態更新
                ViewModel.Editing.Value = false;
                // 書き出し設定初期化
                ViewModel.ExportQIOViewModel.Syncs.Clear();
                ViewModel.ExportVioViewModel.Syncs.Clear();
                #endregion
            }

            // SQを閉じる
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
            // These resets also run when the user declined to save, so unsaved edits are discarded
            // here.
            ViewModel.Editing.Value = false;
            ViewModel.ExportQIOViewModel.Syncs.Clear();
            ViewModel.ExportVioViewModel.Syncs.Clear();
            // Disposed before the reference is cleared; from then on every command that checks for
            // TelrevanFile becomes unavailable.
            ViewModel.TelrevanFile?.Dispose();
            // Commands that test TelrevanFile for null now report not executable.
            ViewModel.TelrevanFile = null;
        }
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            return this.ViewModel.TelrevanFile != null;
        }
        #endregion
    }
}
