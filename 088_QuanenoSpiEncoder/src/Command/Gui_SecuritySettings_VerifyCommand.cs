/*
 * Checks the pairing code, when it is enabled, before accepting the security settings with
 * OptionVerify and closing the window. Invalid input shows an error and leaves the dialog open.
 */
using System.Text;
using System.Windows;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_SecuritySettings_VerifyCommand : ICommands
  {
    #region Properties
    private readonly ViewModel _viewModel;
    #endregion

    #region Constructor

    public Gui_SecuritySettings_VerifyCommand(ViewModel viewModel) => this._viewModel = viewModel;
    #endregion

    #region Method
    public override void Execute(object parameter)
    {
      // The direct cast throws for a non-Window parameter, so only null reaches this return.
      var window = (Window) parameter;
      if (null == this._viewModel || null == window) return;

      if (_viewModel.Project.Info.PairingCode.Enabled)
      {
        if (string.IsNullOrEmpty(_viewModel.Project.Info.PairingCode.Value) || (Encoding.UTF8.GetBytes(_viewModel.Project.Info.PairingCode.Value).Length == 0) )
        {
          window.MessageBoxShow(ErrorCode.IncorrectPairingCode);
          return;
        }

        // The limit counts UTF-8 bytes, not characters: 8 ASCII characters pass, but 3 characters
        // of 3 bytes each make 9 and fail.
        if (Encoding.UTF8.GetBytes(_viewModel.Project.Info.PairingCode.Value).Length > 8)
        {
          window.MessageBoxShow(ErrorCode.SetSecurityKeyLengthOverrunHalfwidth, MessageBoxButton.OK, "8");
          return;
        }
      }

      _viewModel.Project.Info.OptionVerify();
      window.Close(); 
    }
    #endregion
  }
}
