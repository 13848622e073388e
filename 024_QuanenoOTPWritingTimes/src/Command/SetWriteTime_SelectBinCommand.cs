/*
 * Lets the user pick the .bin input file for the write-time step. Execute shows an open dialog
 * with a localized filter and title. When the user confirms a non-empty name, it stores the path
 * in SetWriteTime.SelectBin, which the save-as command later uses to suggest an output name.
 * Errors are shown in an error message box, and CanExecute enables the command once an owner
 * window has been captured.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Microsoft.Win32;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Factory;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class SetWriteTime_SelectBinCommand : AbstractMenuItemCommand
    {
        internal SetWriteTime_SelectBinCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.SelectBin)
        {
        }

        internal Window? Window { get; private set; }

        public override void Execute(object? parameter)
        {
            try
            {
                OpenFileDialog openFileDialog = new()
                {
                    Filter = GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//BinaryFile") + " (*.bin)|*.bin",
                    DefaultExt = ".bin",
                    AddExtension = true,
                    Title = GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//OpenFileTitle") ?? ""
                };
                if ((bool?)openFileDialog.ShowDialog() == true)
                {
                    if (!string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        ViewModel.Project.SetWriteTime.SelectBin.Value = openFileDialog.FileName;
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
                // The window comes from the first call that passes one and is kept; later
                // parameters are ignored.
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
