/*
 * Dialog view model that pairs the global settings with the single string settings. OK is enabled
 * only while SingleString.Valid is true, and it closes the window without running any further pin
 * check.
 */
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Window = System.Windows.Window;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   class SingleStringViewModel : ViewModelBase
   {
      #region field

      ICommand _OKCommand;

      #endregion

      #region property

      public GlobalSettingModel Option { get; set; }
      public SingleStringModel SingleString { get; set; }

      #endregion

      public ICommand OKCommand
      {
         get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, CanOK)); }
      }

      private bool CanOK(Window w)
      {
         return SingleString.Valid;
      }

      /// <summary>
      /// CanOK is the only gate here; unlike the other LED strip dialogs, this one runs no
      /// same-port check.
      /// </summary>
      private void OK(Window w)
      {
         w.DialogResult = true;
      }
   }
}
