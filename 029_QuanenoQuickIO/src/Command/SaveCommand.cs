/*
 * Saves the open file when it has unsaved edits, always writing with the QIO extension. It keeps
 * the current path when the file is already a Telrevan file in an existing folder, and otherwise
 * asks for a new one. After a save, the path, the Telrevan flag and the edit flag are updated and
 * a console line is written. Success starts each call as false and becomes true only when the
 * method runs to its end: a cancel, refused access or failed save leaves it false, while having no
 * edits counts as success.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Core;
using Quaneno.Tools.QuickIO;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 保存コマンドクラス
    /// </summary>
    class SaveCommand : SaveFileCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 保存コマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public SaveCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel, MenuItemType menuItemType = MenuItemType.Save) : base(viewModel, menuItemType)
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
            // Reset first, so a result from an earlier call is never read after a call that
            // returns early.
            this.Success = false;
            ViewModel.AllowDrop = false;

            var defaultCursor = Mouse.OverrideCursor;

            try
            {
                #region サウンド変済み確認
                ViewModel.Player?.Stop();

                // 編集中のフラグが存在する場合
                if (ViewModel.Editing.Value)
                {
                    #region ファイルの保存パスを取得
                    // The current path is reused unless the file is not a Telrevan file or its
                    // folder no longer exists; in those cases the dialog is shown.
                    string savePath = ViewModel.TelrevanFile.FilePath;

                    // ファイル形式を考慮してファイルパスの拡張子を変更 かつ、フォルダが存在しない場合はダイアログを表示
                    if (!ViewModel.IsTelrevanFile || (ViewModel.IsTelrevanFile && !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(ViewModel.TelrevanFile.FilePath))))
                    {
                        // 保存ファイルの指定ダイアログ初期化
                        InvokeSaveFileDialog saveFileDialog = new InvokeSaveFileDialog
                        {
                            Title = GuiFactory.GetXmlDataProviderString("SaveFile"),
                            Filter = FilterName,
                            FileName = System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(savePath, EnumEx.GetFileTypeExtension(FileType.QIO)))
                        };

                        // ダイアログ表示
                        if (saveFileDialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
                        {
                            return; // ファイルが指定されていない場合は処理を終わる
                        }
                        savePath = System.IO.Path.ChangeExtension(saveFileDialog.InvokeDialog.FileName, EnumEx.GetFileTypeExtension(FileType.QIO)); // ダイアログから指定されたファイルのパス
                    }
                    // Applied to the path from either source, so a kept path such as song.wav is
                    // saved as song with the QIO extension.
                    savePath = System.IO.Path.ChangeExtension(savePath, EnumEx.GetFileTypeExtension(FileType.QIO));
                    #endregion

                    // マウスカーソルの変更
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                    // ファイルの権限があるか確認
                    if (SystemInfo.AreAccessRulesProtected(savePath) && !SystemInfo.IsUserAdministrator)
                    {
                        // The path is protected and the user is not an administrator: the cursor
                        // is reset before the message, and Success stays false.
                        Mouse.OverrideCursor = defaultCursor;
                        MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK, savePath);
                        return;
                    }

                    // データベースに保存
                    if(ViewModel.Save(savePath))
                    {
                        System.Console.WriteLine(new QuickIOConsoleReturnFile(savePath).GetConsoleText());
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
                    // Editing is forced to true first when it is false, so the final assignment is
                    // always a change from true to false.
                    ViewModel.Editing.Value = false;
                }
                #endregion

                Success = true;
            }
            finally
            {
                ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = defaultCursor;
            }
        }
        #endregion
        #region protectedメゾット
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // Enabled only while an open file with samples has unsaved edits.
            return ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Editing.Value;
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// ファイルの保存が成功したか取得する
        /// </summary>
        protected bool Success { get; set; }
        #endregion
    }
}
