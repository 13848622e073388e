using System.Windows.Input;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_ActionSettingsCommand : Abstract_Window_MenuItemCommand
  {
    #region Constructor

    public Gui_ActionSettingsCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ActionSettings)
    {}

    #endregion

    #region Method

    protected override void Execute()
    {
      Mouse.OverrideCursor = null;
      // Options are reinitialized before the dialog opens, so the cancel command can roll back to
      // this state.
      this.ViewModel.Project.ActionSection.OptionInitialization();      
      _ = new ActionSettingsWindow { DataContext = this.ViewModel, Owner = this.Window }.ShowDialog();
    }

    protected  override bool CanExecute()
    {
      try { return null != Window; }
      catch { return false; }
    }
    #endregion
  }
}
