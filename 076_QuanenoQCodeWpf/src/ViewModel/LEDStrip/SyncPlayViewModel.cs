/*
 * Dialog view model that pairs the global settings with the sync play settings. OK is enabled
 * while SyncPlay.Valid is true, and it closes the window only when SyncPlay.CheckPinValid also
 * passes.
 */
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   class SyncPlayViewModel : ViewModelBase
   {
      #region field

      ICommand _OKCommand;

      #endregion

      public GlobalSettingModel Option { get; set; }
      public SyncPlayModel SyncPlay { get; set; }

      #region property

      public ICommand OKCommand
      {
         get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, w => SyncPlay.Valid)); }
      }

      #endregion ;

      /// <summary>
      /// Pin 들이 모두 같은 port 상에 있는지 체크한다.
      /// </summary>
      /// <param name="w"></param>
      void OK(Window w)
      {
         // When the check fails, the dialog stays open.
         if (SyncPlay.CheckPinValid()) { w.DialogResult = true; }
      }
   }
}
