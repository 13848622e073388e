/*
 * Opens the voice settings window modally over the command's window, with the view model as data
 * context, after OptionInitialization prepares the voice section options.
 */
using System.Windows.Input;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_VoiceSettingsCommand : Abstract_Window_MenuItemCommand
  {
    #region Constructor

    public Gui_VoiceSettingsCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSettings)
    {}

    #endregion

    #region Method

    protected override void Execute()
    {
      Mouse.OverrideCursor = null;
      this.ViewModel.Project.VoiceSection.OptionInitialization();      
      _ = new VoiceSettingsWindow { DataContext = this.ViewModel, Owner = this.Window }.ShowDialog();
    }

    protected  override bool CanExecute()
    {
      // Enabled only once the base has resolved a window from the parameter.
      try { return null != Window; }
      catch { return false; }
    }
    #endregion
  }
}
