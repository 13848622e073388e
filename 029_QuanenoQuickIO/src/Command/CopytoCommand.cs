using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// CopytoCommand
    /// </summary>
    class CopytoCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CopytoCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.Copyto)
        {
        }

        #endregion

        #region Override Command Methods

        /// <summary>
        /// 実行メソッド
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // AllowDrop is turned off before the try block, so the finally block always has a
            // change to undo.
            ViewModel.AllowDrop = false;
            try
            {
                if (ViewModel.Player != null)
                    ViewModel.Player.Stop();

                Gui.InvokeSaveFileDialog dlg = new InvokeSaveFileDialog
                {
                    Title = GuiFactory.GetXmlDataProviderString("SaveFile"),
                    Filter = FilterName
                };
                // A cancelled dialog ends the command without showing any message.
                if (dlg.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
                    return;

                // The check uses the path with its extension changed to the Telrevan one, because that
                // is the file that gets written. A protected target is refused unless the user is
                // an administrator.
                if (SystemInfo.AreAccessRulesProtected(Path.ChangeExtension(dlg.InvokeDialog.FileName, EnumEx.GetFileTypeExtension(FileType.Telrevan))) &&
                    !SystemInfo.IsUserAdministrator)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK,
                        new object[] { dlg.InvokeDialog.FileName });
                    return;
                }

                // When CopyTo returns false, an error naming the chosen file is shown.
                if (ViewModel.CopyTo(dlg.InvokeDialog.FileName) == false)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK,
                        new object[] { dlg.InvokeDialog.FileName });
                }
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// 実行可能判断メソッド(InternalCanExecute)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool InternalCanExecute(object parameter)
        {
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   ViewModel.Selected.Length > 0;
        }

        #endregion

        #region Private Methods

        private static string FilterName
        {
            get { return (FileName(FileType.Telrevan) ?? ""); }
        }

        /// <summary>
        /// This builds a filter such as "TELREVAN File(*.telrevan)|*.telrevan": the text before the bar is shown,
        /// and the part after it is the pattern.
        /// </summary>
        private static string FileName(FileType type)
        {
            return type.GetFileTypeExtension().ToUpper() + " " +
                   GuiFactory.GetXmlDataProviderString("File") + String.Format("({0})|{0}", IOUtils.CombineExtension("*", type));
        }

        #endregion
    }
}
