/*
 * Handles closing the document: when the close arrives with a CancelEventArgs, it offers to save
 * unsaved edits and cancels the close if saving cannot finish. CanExecute stores the
 * CancelEventArgs in EventArgs, and Execute calls CanExecute itself before using EventArgs, so the
 * stored value belongs to the current call. When the user agrees to save, the path comes from the
 * current file or from a save dialog, is checked for protected access rules, and is passed to
 * ViewModel.Save. IsColse is set only when Execute reaches its end, and after that later calls
 * only stop playback.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ClosingCommand
    /// </summary>
    class ClosingCommand : ICommands
    {
        #region Protected Properties

        /// <summary>
        /// Written by CanExecute on every call; it is null whenever the parameter was not a
        /// CancelEventArgs.
        /// </summary>
        protected CancelEventArgs EventArgs { get; private set; }

        protected MenuItemType MenuItemType { get; }

        protected ViewModel ViewModel { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ClosingCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
            MenuItemType = MenuItemType.Closing;
        }

        #endregion

        #region Override Command Methods

        /// <summary>
        /// 実行メソッド
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (ViewModel.Player != null)
                ViewModel.Player.Stop();

            // When IsColse is already true, CanExecute is not called at all. Otherwise it runs
            // here for its side effect of storing EventArgs, which the cancel branches below
            // depend on.
            if (ViewModel.IsColse ||
                !CanExecute(parameter))
                return;

            // Saving is offered only when there are unsaved edits. Any answer other than Yes skips
            // straight to marking the document closed.
            if (ViewModel.Editing.Value &&
                MessageFactory.MessageBoxShow(ErrorCode.W0002, FormSingleton.MainForm, MessageBoxButton.YesNo,
                    new object[] { Path.GetFileName(ViewModel.TelrevanFile.FilePath) }) == MessageBoxResult.Yes)
            {
                string path = ViewModel.TelrevanFile.FilePath;
                //新規作成、またはTempに置かれている時は、他名でNyqファイルを保存
                if (!ViewModel.IsTelrevanFile || !Directory.Exists(Path.GetDirectoryName(ViewModel.TelrevanFile.FilePath)))
                {
                    Gui.InvokeSaveFileDialog dlg = new InvokeSaveFileDialog
                    {
                        Title = GuiFactory.GetXmlDataProviderString("SaveFile"),
                        Filter = FilterName
                    };
                    // Dismissing the dialog cancels the close and leaves IsColse false, so the
                    // next close attempt prompts again.
                    if (dlg.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
                    {
                        if (EventArgs != null) EventArgs.Cancel = true;
                        return;
                    }

                    path = dlg.InvokeDialog.FileName;
                }

                // The access check uses the path with the Telrevan extension, the same name the
                // file path is set to after saving. A protected target is refused for
                // non-administrators, and the close is cancelled.
                if (SystemInfo.AreAccessRulesProtected(Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(FileType.Telrevan))) &&
                    !SystemInfo.IsUserAdministrator)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK,
                        new object[] { path });
                    if (EventArgs != null) EventArgs.Cancel = true;
                    return;
                }

                // A failed save reports E0004 and cancels the close, so the window stays open with
                // its edits.
                if (ViewModel.Save(path) == false)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK,
                        new object[] { path });
                    if (EventArgs != null) EventArgs.Cancel = true;
                    return;
                }

                // After a successful save, the document points to the Telrevan file it was written to
                // and is no longer marked as edited.
                ViewModel.TelrevanFile.FilePath = Path.ChangeExtension(path, EnumEx.GetFileTypeExtension(FileType.Telrevan));
                ViewModel.IsTelrevanFile = true;
                ViewModel.Editing.Value = false;

                // Both export view models drop their Syncs only on this save path.
                ViewModel.ExportQIOViewModel.Syncs.Clear();
                ViewModel.ExportVioViewModel.Syncs.Clear();
            }

            // Reached when nothing was edited, when the user declined to save, or when the save
            // succeeded; every cancel path has already returned.
            ViewModel.IsColse = true;
        }

        /// <summary>
        /// 実行可能判断メソッド
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            //Close時の処理は、OnClosingとOnClose
            EventArgs = (parameter as CancelEventArgs);
            return (EventArgs != null);
        }

        #endregion

        #region Private Methods

        protected static string FilterName
        {
            get { return (FileName(FileType.Telrevan) ?? ""); }
        }

        /// <summary>
        /// Builds a dialog filter from the upper-cased extension, a space, the localized "File"
        /// text and "(P)|P", where P is the pattern IOUtils.CombineExtension gives for the type.
        /// </summary>
        protected static string FileName(FileType type)
        {
            return type.GetFileTypeExtension().ToUpper() + " " +
                   GuiFactory.GetXmlDataProviderString("File") + String.Format("({0})|{0}", IOUtils.CombineExtension("*", type));
        }

        #endregion
    }
}
