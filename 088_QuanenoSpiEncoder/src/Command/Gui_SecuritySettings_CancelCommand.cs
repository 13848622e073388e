/*
 * Cancels the security settings dialog: it rolls back the project options with OptionCancel and
 * closes the window.
 */
using System.Windows;

using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_SecuritySettings_CancelCommand : ICommands
  {
    #region Properties
    private readonly ViewModel _viewModel;
    #endregion

    #region Constructor

    public Gui_SecuritySettings_CancelCommand(ViewModel viewModel) => this._viewModel = viewModel;
    #endregion

    #region Method
    public override void Execute(object parameter)
    {
      Window window                    = parameter as Window;
      Quaneno.Gui.Wpf.Core.CommandInformation<System.ComponentModel.CancelEventArgs> cancelCommand = parameter as Quaneno.Gui.Wpf.Core.CommandInformation<System.ComponentModel.CancelEventArgs>;

      // When the parameter is a CommandInformation carrying CancelEventArgs, its Window is used
      // and the final Close is skipped.
      if (null == window && null != cancelCommand) window = cancelCommand.Window;

      if (null == _viewModel || null == window) return;

      _viewModel.Project.Info.OptionCancel();

      if(null == cancelCommand) window.Close();
    }
    #endregion
  }
}
