/*
 * Groups the two echo settings of a sound effect dialog, ADPCM_CH1_Echo and ADM_Echo, each created
 * on first read if no value was set. OK closes the dialog with a true result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SoundEffect
{
  public class SoundEffectViewModel : ViewModelBase
  {
    private EchoModel _ADPCM_CH1_Echo;

    public EchoModel ADPCM_CH1_Echo
    {
      get => _ADPCM_CH1_Echo ?? (_ADPCM_CH1_Echo = new EchoModel());
      set
      {
        if (_ADPCM_CH1_Echo != value)
        {
          _ADPCM_CH1_Echo = value;
          RaisePropertyChanged(nameof(ADPCM_CH1_Echo));
        }
      }
    }

    private EchoModel _ADM_Echo;

    public EchoModel ADM_Echo
    {
      get => _ADM_Echo ?? (_ADM_Echo = new EchoModel());
      set
      {
        if (_ADM_Echo != value)
        {
          _ADM_Echo = value;
          RaisePropertyChanged(nameof(ADM_Echo));
        }
      }
    }

    public ICommand OKCommand
    {
      get
      {
        // CanExecute looks only at ADPCM_CH1_Echo.Valid. ADM_Echo's echo length neither enables
        // nor disables OK.
        return _OKCommand
            ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true, w => ADPCM_CH1_Echo.Valid, false));
      }
    }

    private ICommand _OKCommand;
  }
}
