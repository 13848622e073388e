using System.Windows;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_ActionSettings_CancelCommand : ICommands
  {
    #region Properties
    protected ViewModel ViewModel { get; }
    #endregion

    #region Constructor

    public Gui_ActionSettings_CancelCommand(ViewModel viewModel) => this.ViewModel = viewModel;
    #endregion

    #region Method
    /// <summary>
    /// Handles both a Cancel button, which passes the window, and the window Closing event, which
    /// passes CommandInformation.
    /// </summary>
    public override void Execute(object parameter)
    {
      Window window                    = parameter as Window;
      Quaneno.Gui.Wpf.Core.CommandInformation<System.ComponentModel.CancelEventArgs> cancelCommand = parameter as Quaneno.Gui.Wpf.Core.CommandInformation<System.ComponentModel.CancelEventArgs>;

      if (null == window && null != cancelCommand) window = cancelCommand.Window;

      if (null == ViewModel || null == window) return;
      // On Closing, the options are rolled back unless Verify already set DialogResult to true, so
      // OK followed by close keeps the edits.
      if (null != cancelCommand && window.DialogResult != true)
      {
        ViewModel.Project.ActionSection.OptionCancel();
        window.DialogResult = false;
      }
      // Only the button path closes the window; on Closing the window is already closing.
      if(null == cancelCommand) window.Close();
    }
    #endregion
  }

  
  internal class Gui_ActionSettings_VerifyCommand : ICommands
  {
    #region Properties
    protected ViewModel ViewModel { get; }
    #endregion

    #region Constructor

    public Gui_ActionSettings_VerifyCommand(ViewModel viewModel) => this.ViewModel = viewModel;
    #endregion

    #region Method
    public override void Execute(object parameter)
    {
      // A direct cast: a parameter that is not a Window throws here rather than returning.
      Window window = (Window) parameter;
      if (null == this.ViewModel || null == window) return;

      ViewModel.Project.ActionSection.OptionVerify();

      // DialogResult is set before Close so that the cancel handler, running on Closing, skips the
      // rollback.
      window.DialogResult = true;
      window.Close(); 
    }
    #endregion
  }
}
