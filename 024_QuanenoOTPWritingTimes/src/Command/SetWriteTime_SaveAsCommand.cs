/*
 * Lets the user choose the output path for the write-time step. Execute opens a save dialog
 * limited to .bin files, with a localized filter and title. When an input file is selected, it
 * proposes a name beside that file. It stores the confirmed path in SetWriteTime.SaveAs and writes
 * no file itself. Errors from the dialog are shown in an error message box, and CanExecute only
 * needs an owner window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;

using Microsoft.Win32;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Factory;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class SetWriteTime_SaveAsCommand : AbstractMenuItemCommand
    {
        internal SetWriteTime_SaveAsCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.SaveAs)
        {
        }

        internal Window? Window { get; private set; }

        public override void Execute(object? parameter)
        {
            try
            {
                SaveFileDialog saveFileDialog = new()
                {
                    Filter = GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//BinaryFile") + " (*.bin)|*.bin",
                    DefaultExt = ".bin",
                    AddExtension = true,
                    Title = GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//SaveAsFileTitle") ?? ""
                };
                try
                {
                    // The suggestion combines the input name with AbleToWrite: for an input of
                    // fw\app.bin and an AbleToWrite value of 3, the dialog proposes app_enc_3.bin
                    // in fw. Any exception while building the suggestion is ignored, and the
                    // dialog keeps whatever had been set before it.
                    if (!string.IsNullOrEmpty(ViewModel.Project.SetWriteTime.SelectBin.Value))
                    {
                        string fileName = string.Format("{0}_enc_{1}.bin", Path.GetFileNameWithoutExtension(ViewModel.Project.SetWriteTime.SelectBin.Value), ViewModel.Project.SetWriteTime.AbleToWrite.Value);
                        saveFileDialog.FileName = fileName;
                        saveFileDialog.InitialDirectory = Path.GetDirectoryName(ViewModel.Project.SetWriteTime.SelectBin.Value);
                    }
                }
                catch
                {
                }
                if ((bool?)saveFileDialog.ShowDialog() == true)
                {
                    if (!string.IsNullOrEmpty(saveFileDialog.FileName))
                    {
                        ViewModel.Project.SetWriteTime.SaveAs.Value = saveFileDialog.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxFactory.ErrorMessageBoxShow(Window, ex.Message);
            }
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                Window ??= parameter as Window;

                return SetEnabled(Window is not null);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
