using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// グループ: Guiメニューのアイテムのコマンド
    /// アイテム: セキュリティ設定(_S)
    /// </summary>
    internal class Gui_SecuritySettingsCommand : Abstract_Window_MenuItemCommand
    {
        public Gui_SecuritySettingsCommand(ViewModel viewModel) : base ( viewModel, MenuItemType.SecuritySettings, true )
        {
        }

        protected override void Execute()
        {
            // The wait cursor is cleared before the modal dialog opens, so it does not stay over
            // the settings window.
            Mouse.OverrideCursor = null;
            this.ViewModel.Project.Info.OptionInitialization();
            var window = new SecuritySettingsWindow
            {
                DataContext = this.ViewModel,
                Owner = this.Window
            };
            window.ShowDialog();
        }

        protected override bool CanExecute()
        {
            try
            {
                if ( this.Window == null )
                {
                    return false;
                }
                // Enabled only when a project is open and its chip is NX1; any exception
                // while reading the project counts as disabled.
                return this.ViewModel?.ProjectStatus?.HaveProject == true && this.ViewModel?.Project?.Info.Chip.Value == ChipSeries.NX1;
            }
            catch
            {
                return false;
            }
        }
    }
}
