/*
 * Dialog model holding a title, two SPI sub-models, an external-flash flag and an EnabledSuccess
 * flag. SPI0, SPI1 and EnabledSuccess notify on change, while Title and ExternalFlash are plain
 * properties without notification.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1
{
  class SPIFlashViewModel_NX1 : ViewModelBase
  {
    public SPIFlashViewModel_NX1()
    {
    }

    public string Title { get; set; } = "SPI Flash";

    SPI0ViewModel _SPI0;
    public SPI0ViewModel SPI0
    {
      get { return _SPI0; }
      set
      {
        if (_SPI0 != value)
        {
          _SPI0 = value;
          RaisePropertyChanged("SPI0");
        }
      }
    }

    SPI1ViewModel _SPI1;
    public SPI1ViewModel SPI1
    {
      get { return _SPI1; }
      set
      {
        if (_SPI1 != value)
        {
          _SPI1 = value;
          RaisePropertyChanged("SPI1");
        }
      }
    }

    public bool ExternalFlash { get; set; } = false;

    private bool _enabledSuccess = true;
    public bool EnabledSuccess
    {
      get { return _enabledSuccess; }
      set
      {
        if (_enabledSuccess != value)
        {
          _enabledSuccess = value;
          RaisePropertyChanged("EnabledSuccess");
        }
      }
    }

    ICommand _OKCommand;
    public ICommand OKCommand
    {
      get
      {
        // Created on first read and then reused; the command parameter must be the dialog Window,
        // and setting its DialogResult closes a window shown with ShowDialog.
        return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true));
      }
    }
  }
}
