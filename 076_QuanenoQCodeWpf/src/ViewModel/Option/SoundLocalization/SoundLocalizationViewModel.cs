/*
 * Holds the sound localization settings: an enable flag, the microphone count (2 or 3), a control
 * pin and an active level. Pins is the observable list of control pin choices. Switching to 2
 * microphones inserts ResercvePin into it and switching to 3 removes it, so the view's choices
 * follow the microphone count. ControlPin counts as valid only while it is in Pins, which both the
 * indexer (when enabled) and OK's CanExecute check.
 */
using GalaSoft.MvvmLight;
using static Quaneno.QCode.Wpf.MessageService;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.SoundLocalization
{
  internal class SoundLocalizationViewModel : ViewModelBase, IDataErrorInfo
  {
    private Boolean _Enable;
    public ObservableCollection<IoPin> Pins { get; } = new ObservableCollection<IoPin>();
    public IList<Int32> MicrophoneItems { get; } = new List<Int32>
    {
      2,
      3
    };
    private Int32 _Microphone = 3;
    public IList<ShutDownLevelType> ActiveLevelItems { get; } = new List<ShutDownLevelType>
    {
      ShutDownLevelType.Active_High,
      ShutDownLevelType.Active_Low
    };
    private ShutDownLevelType _ActiveLevel = ShutDownLevelType.Active_High;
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
    /// <summary>
    /// A plain property with no notification. It must be set before Microphone changes, since the
    /// Microphone setter adds or removes this pin.
    /// </summary>
    public IoPin ResercvePin { get; set; }
    private IoPin _ControlPin;
    public IoPin ControlPin
    {
      get
      {
        return _ControlPin;
      }
      set
      {
        if (_ControlPin != value)
        {
          _ControlPin = value;
          RaisePropertyChanged(nameof(ControlPin));
        }
      }
    }
    public Int32 Microphone
    {
      get
      {
        return _Microphone;
      }
      set
      {
        if (_Microphone != value && MicrophoneItems.Contains(value))
        {
          _Microphone = value;
          RaisePropertyChanged(nameof(Microphone));
          // MIC2 and MIC3 are derived from Microphone and need their own notifications.
          RaisePropertyChanged(nameof(MIC2));
          RaisePropertyChanged(nameof(MIC3));
          // If ControlPin was ResercvePin, removing it makes ControlPin fail the check and
          // disables OK until another pin is chosen.
          if (_Microphone == 3 && Pins.Contains(ResercvePin))
          {
            Pins.Remove(ResercvePin);
          }
          if (_Microphone == 2 && !Pins.Contains(ResercvePin))
          {
            // Inserted at index 1, so Pins must already hold at least one pin; otherwise
            // ObservableCollection.Insert throws ArgumentOutOfRangeException.
            Pins.Insert(1, ResercvePin);
          }
        }
      }
    }
    public Boolean MIC3
    {
      get
      {
        return Microphone == 3;
      }
    }
    public Boolean MIC2
    {
      get
      {
        return Microphone == 2;
      }
    }
    public ShutDownLevelType ActiveLevel
    {
      get
      {
        return _ActiveLevel;
      }
      set
      {
        if (_ActiveLevel != value)
        {
          _ActiveLevel = value;
          RaisePropertyChanged(nameof(ActiveLevel));
        }
      }
    }

    /// <summary>
    /// Built from ControlPin on every read, whether or not that pin is valid.
    /// </summary>
    public string Error => GetMessage(76, ControlPin);

    public ICommand OKCommand
    {
      get
      {
        // CanExecute checks ControlPin against Pins even when Enable is false, unlike the indexer.
        return _OKCommand
            ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true, w => Pins.Contains(ControlPin), false));
      }
    }

    private ICommand _OKCommand;
    public String this[String columnName]
    {
      get
      {
        if (Enable && columnName == nameof(ControlPin))
        {
          if (!Pins.Contains(ControlPin))
          {
            return GetMessage(77, "Pin");
          }
        }
        return String.Empty;
      }
    }
  }
}
