/*
 * Saves the open file under a path the user chooses, always with the QIO extension. It stops
 * playback, shows a save dialog prefilled with the current name, checks access rights, calls
 * ViewModel.Save and writes a console line on success. After a successful save, the file's path
 * switches to the new one, the file is marked as a Telrevan file and the edit flag is cleared.
 * Cancelling, a protected path without administrator rights, or a failed save returns early with
 * the file state unchanged.
 */
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 名前を付けて保存のコマンドクラス
    /// </summary>
    class SaveAsCommand : SaveFileCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 名前を付けて保存のコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public SaveAsCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, MenuItemType.SaveAs)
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
            // Set before the try; the finally restores it and the cursor on every way out,
            // including the early returns.
            ViewModel.AllowDrop = false;

            var defaultCursor = Mouse.OverrideCursor;

            try
            {
                // サウンドが再生中だったら停止
                ViewModel.Player?.Stop();

                #region ファイルパス指定
                // 保存ファイルの指定ダイアログ初期化
                InvokeSaveFileDialog saveFileDialog = new InvokeSaveFileDialog
                {
                    Title = GuiFactory.GetXmlDataProviderString("SaveFile"),
                    Filter = FilterName,
                    FileName = System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(ViewModel.TelrevanFile.FilePath, EnumEx.GetFileTypeExtension(FileType.QIO)))
                };

                // ダイアログ表示
                if (saveFileDialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
                {
                    // Cancelling the dialog leaves the path and the edit state as they were.
                    return; // ファイルが指定されていない場合は処理を終わる
                }
                #endregion
                // ファイルパス更新
                string savePath = System.IO.Path.ChangeExtension(saveFileDialog.InvokeDialog.FileName, EnumEx.GetFileTypeExtension(FileType.QIO)); // ダイアログから指定されたファイルのパス

                // マウスカーソルの変更
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // ファイルの権限があるか確認
                if (SystemInfo.AreAccessRulesProtected(savePath) && !SystemInfo.IsUserAdministrator)
                {
                    // Reached when the chosen path is protected and the user is not an
                    // administrator; nothing is saved.
                    Mouse.OverrideCursor = defaultCursor;
                    MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK, savePath);
                    return;
                }

                // データベースに保存
                if (ViewModel.Save(savePath))
                {
                    // QuickIOConsoleReturnFile turns the saved path into text that is written to
                    // standard output.
                    System.Console.WriteLine(new Tools.QuickIO.QuickIOConsoleReturnFile(savePath).GetConsoleText());
                }
                else
                {
                    Mouse.OverrideCursor = defaultCursor;
                    MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK, savePath);
                    return;
                }

                // ファイルパス更新
                ViewModel.TelrevanFile.FilePath = savePath;
                ViewModel.IsTelrevanFile = true;

                // 編集状態更新
                if (!ViewModel.Editing.Value)
                    ViewModel.Editing.Value = true;
                // Editing is raised to true first when it is false, so this assignment always
                // moves it from true to false.
                ViewModel.Editing.Value = false;
            }
            finally
            {
                ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = defaultCursor;
            }
        }
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0;
        }
        #endregion
    }
}
