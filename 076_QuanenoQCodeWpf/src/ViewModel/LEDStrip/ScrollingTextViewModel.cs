using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Window = System.Windows.Window;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   class ScrollingTextViewModel : ViewModelBase
   {
      #region field

      ICommand _OKCommand;

      #endregion

      public GlobalSettingModel Option { get; set; }
      public ScrollingTextModel ScrollingText { get; set; }

      #region property

      public ICommand OKCommand
      {
         get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, w => ScrollingText.Valid)); }
      }

      #endregion

      /// <summary>
      /// Matrix pin5 foot의 값이 최소 저자값의 끝을 벗어나지 못한다
      /// 동일한 Port에서 사용해야 한다 validation Check
      /// </summary>
      /// <param name="w"></param>
      private void OK(Window w)
      {
         if (ScrollingText.CheckPinValid())
         {
            w.DialogResult = true;
         }
      }
   }
}
