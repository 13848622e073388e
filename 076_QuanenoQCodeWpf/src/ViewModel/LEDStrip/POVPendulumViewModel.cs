/*
 * Dialog view model that pairs the global settings with the POV pendulum settings. OK is enabled
 * while the pendulum's pins are valid, and it closes the window only when the same-port check
 * passes.
 */
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Window = System.Windows.Window;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   internal class POVPendulumViewModel : ViewModelBase
   {
      #region field

      ICommand _OKCommand;

      #endregion

      public GlobalSettingModel Option { get; set; }
      public POVPendulumModel POVPendulum { get; set; }

      public ICommand OKCommand
      {
         get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, w => POVPendulum.Valid)); }
      }
      private void OK(Window w)
      {
         if (POVPendulum.CheckPinValid())
         {
            w.DialogResult = true;
         }
      }
   }
}
