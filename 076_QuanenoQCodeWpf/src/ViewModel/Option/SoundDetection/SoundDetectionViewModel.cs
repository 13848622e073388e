/*
 * Holds the sound detection settings of a dialog: an on/off switch, high and low thresholds, and
 * active and mute times. Each setter raises a notification only when the value actually changes.
 * No value is range-checked or compared with another here. OKCommand closes the dialog with a true
 * result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SoundDetection
{
  internal class SoundDetectionViewModel : ViewModelBase
  {
    private Boolean _Enable;

    /// <summary>
    /// The start values (both thresholds 300, ActiveTime 80, MuteTime 650) are set on the fields
    /// directly, so no change notification is raised for them.
    /// </summary>
    private Int32 _HighThreshold = 300;
    private Int32 _LowThreshold = 300;
    private Int32 _ActiveTime = 80;
    private Int32 _MuteTime = 650;
    public Boolean Enable
    {
      get
      {
        return _Enable;
      }
      set
      {
        if (_Enable != value)
        {
          _Enable = value;
          RaisePropertyChanged(nameof(Enable));
        }
      }
    }

    public Int32 HighThreshold
    {
      get
      {
        return _HighThreshold;
      }
      set
      {
        if (_HighThreshold != value)
        {
          _HighThreshold = value;
          RaisePropertyChanged(nameof(HighThreshold));
        }
      }
    }
    public Int32 LowThreshold
    {
      get
      {
        return _LowThreshold;
      }
      set
      {
        if (_LowThreshold != value)
        {
          _LowThreshold = value;
          RaisePropertyChanged(nameof(LowThreshold));
        }
      }
    }
    public Int32 ActiveTime
    {
      get
      {
        return _ActiveTime;
      }
      set
      {
        if (_ActiveTime != value)
        {
          _ActiveTime = value;
          RaisePropertyChanged(nameof(ActiveTime));
        }
      }
    }
    public Int32 MuteTime
    {
      get
      {
        return _MuteTime;
      }
      set
      {
        if (_MuteTime != value)
        {
          _MuteTime = value;
          RaisePropertyChanged(nameof(MuteTime));
        }
      }
    }
    /// <summary>
    /// Created once, on first read. The command takes the dialog Window as its parameter and sets
    /// DialogResult to true, which closes a window shown with ShowDialog. It has no CanExecute
    /// check, so OK is always available.
    /// </summary>
    public ICommand OKCommand
    {
      get
      {
        return _OKCommand
            ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true, false));
      }
    }
    private ICommand _OKCommand;
  }
}
