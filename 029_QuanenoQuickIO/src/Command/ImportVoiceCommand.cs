/*
 * Replaces the open file's sound with an audio file the user picks. It stops playback, shows an
 * open dialog filtered to the supported types, checks that the file exists and asks for
 * confirmation. It then calls ViewModel.ChangeVoice and reports the returned error code if the
 * change fails. The wait cursor is put back to the saved cursor before every message box, and
 * finally restores both the saved cursor and AllowDrop.
 */
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 音声インポートのコマンドクラス
    /// </summary>
    class ImportVoiceCommand : AbstractMenuItemCommand
    {
        #region コンストラクタ
        /// <summary>
        /// 音声インポートのコマンドクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        public ImportVoiceCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel) : base(viewModel, MenuItemType.ImportVoice)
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
            // Saved so that finally can put back whatever override was active before, which may be
            // null.
            var defaultCursor = Mouse.OverrideCursor;

            try
            {
                // マウスカーソルの変更
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // 背後を操作出来なくする
                ViewModel.AllowDrop = false;

                // サウンド停止
                ViewModel.Player?.Stop();

                #region インポートのファイルパスを取得
                // 読み込みファイルの指定ダイアログ初期化
                InvokeOpenFileDialog loadFileDialog = new InvokeOpenFileDialog
                {
                    Title = GuiFactory.GetXmlDataProviderString("ImportVoiceFile"),
                    Filter = FilterName
                };

                // ダイアログ表示
                if (loadFileDialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
                {
                    return; // ファイルが指定されていない場合は処理を終わる
                }
                #endregion

                #region ファイル存在確認
                if (!System.IO.File.Exists(loadFileDialog.InvokeDialog.FileName))
                {
                    // The cursor is restored before the message so the wait cursor is not shown
                    // while the user reads it.
                    Mouse.OverrideCursor = defaultCursor;
                    MessageFactory.MessageBoxShow(ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, loadFileDialog.InvokeDialog.FileName);
                    return;
                }
                #endregion

                #region ファイル読み込み
                // マウスカーソルの変更
                Mouse.OverrideCursor = defaultCursor;

                // Any answer other than Yes ends the command without changing the sound.
                if (MessageFactory.MessageBoxShow(ErrorCode.I0001, FormSingleton.MainForm, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    // サウンド変更
                    var result = ViewModel.ChangeVoice(loadFileDialog.InvokeDialog.FileName);
                    // ChangeVoice returns a pair whose Key tells whether it succeeded and whose
                    // Value is the error code shown with the file name.
                    if (!result.Key)
                    {
                        Mouse.OverrideCursor = defaultCursor;
                        MessageFactory.MessageBoxShow(result.Value, FormSingleton.MainForm, MessageBoxButton.OK, loadFileDialog.InvokeDialog.FileName);
                    }
                }
                #endregion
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
        #region privateプロパティ
        /// <summary>
        /// ファイルフィルターの名前を取得する
        /// </summary>
        private static string FilterName
        {
            get
            {
                // The result is a file dialog filter made of display|pattern pairs: first an entry
                // for all supported types, then one entry per type. With two types whose patterns
                // are *.a and *.b, it starts with the AllFile text followed by (*.a, *.b)|*.a;*.b.
                string outstrng = $"{GuiFactory.GetXmlDataProviderString("AllFile")}(";
                AllFileName(ref outstrng, true);
                outstrng += ")|";
                AllFileName(ref outstrng, false);
                outstrng = Settings.SupportFileTpye.Aggregate(outstrng, (current, type) => current + $"|{FileName(type)}");
                return outstrng;
            }
        }
        #endregion
        #region privateメゾット
        /// <summary>
        /// 全てのファイル名を取得する
        /// </summary>
        /// <param name="outstrng">ファイルの名前</param>
        /// <param name="isShow">表示用かどうか</param>
        private static void AllFileName(ref string outstrng, bool isShow = false)
        {
            for (int i = 0; i < Settings.SupportFileTpye.Length; i++)
            {
                if (i != 0)
                {
                    // The display form separates patterns with a comma and a space, and the
                    // pattern form with a semicolon, which is the separator the file dialog uses
                    // to match several extensions.
                    outstrng += (isShow) ? ", " : ";";
                }
                outstrng += $"{ Quaneno.Core.IOUtils.CombineExtension("*", Settings.SupportFileTpye[i])}";
            }
        }
        /// <summary>
        /// 指定された名前を取得する
        /// </summary>
        /// <param name="type">取得する名前のファイル形式</param>
        /// <returns>ダイアログフィルターのFile Format</returns>
        private static string FileName(FileType type)
        {
            // Builds one filter pair: the upper-cased extension and the localized File text with
            // the pattern in brackets, then a bar and the pattern itself.
            return $"{EnumEx.GetFileTypeExtension(type).ToUpper()} {Quaneno.Quick_IO.Factory.GuiFactory.GetXmlDataProviderString("File")}({Quaneno.Core.IOUtils.CombineExtension("*", type)})|{Quaneno.Core.IOUtils.CombineExtension("*", type)}";
        }
        #endregion
    }
}
