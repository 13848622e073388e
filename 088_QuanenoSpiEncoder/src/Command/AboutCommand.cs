/*
 * Opens the about dialog modally, centred on the window that issued the command; the command is
 * always enabled.
 */
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using AboutDialogWpf = Quaneno.Gui.AboutDialogWpf;

namespace Quaneno.SpiEncoder.Command
{
  internal class AboutCommand : Abstract_Window_MenuItemCommand
  {
    #region Constructor
    public AboutCommand(ViewModel viewModel) : base(viewModel, MenuItemType.About) 
    {}
    #endregion 

    #region Methods
    protected override void Execute()
    {
      // Drop stays off while the modal dialog is open, and the base Execute turns it back on in
      // its finally block.
      ViewModel.AllowDrop = false;
      var about = new AboutDialogWpf() { WindowStartupLocation= System.Windows.WindowStartupLocation.CenterOwner, Owner = this.Window };
      _ = about.ShowDialog();
      ViewModel.AllowDrop = true;
    }
    protected override bool CanExecute() => true;
    #endregion 
  }  
}
