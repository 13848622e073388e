/*
 * Dialog model for the Wave ID option: an enabled flag, a mode from 1 to 3 from which TX and RX
 * are derived, a MIC flag, and a command count from 1 to 38 with a derived hit level.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.WaveID
{
  internal class WaveIdOptionViewModel : ViewModelBase
  {
    public WaveIdOptionViewModel(bool TX, bool RX)
    {
      this.Enabled = TX | RX;
      // Both flags give 3, RX alone gives 2, and TX alone or neither gives 1; Enabled is false
      // only when neither flag is set.
      this.Mode = TX & RX ? 3 : RX ? 2 : 1;
      this.CommandCountList = new List<int>();
      for (int i = 1; i <= 32 + 6; i++)
      {
        CommandCountList.Add(i);
      }

    }

    public ICommand OKCommand { get; } = new RelayCommand<Window>(w => w.DialogResult = true);

    private bool _enabled = false;
    public bool Enabled
    {
      get { return this._enabled; }
      set
      {
        if (this._enabled != value)
        {
          this._enabled = value;
          this.RaisePropertyChanged("Enabled");
        }
      }
    }

    private int _mode = 1;
    public int Mode
    {
      // With MIC off the mode reads as 1 whatever is stored, so TX reports true and RX false while
      // enabled.
      get { return this.MIC ? _mode : 1; }
      set
      {
        if (this._mode != value)
        {
          if (value >= 1 && value <= 3)
          {
            this._mode = value;
            this.RaisePropertyChanged("Mode");
          }
        }
      }
    }

    public bool TX
    {
      get { return Enabled && Mode != 2; }
    }
    public bool RX
    {
      get { return Enabled && Mode != 1; }
    }

    private bool _MIC = true;
    public bool MIC
    {
      get { return _MIC; }
      set
      {
        if (this._MIC != value)
        {
          this._MIC = value;
          this.RaisePropertyChanged("MIC");
        }
      }
    }

    public IList<int> CommandCountList { get; }

    private int _CommandCount = 8;
    public int CommandCount
    {
      get { return _CommandCount; }
      set
      {
        // Values outside CommandCountList (1 to 38) are ignored without notice.
        if (this._CommandCount != value && CommandCountList.Contains(value))
        {
          this._CommandCount = value;
          this.RaisePropertyChanged("CommandCount");
          this.RaisePropertyChanged("Hit_Level");
        }
      }
    }


    public string Hit_Level
    {
      get
      {
        // Up to 12 gives level 0, 13 to 19 gives 1, 20 to 30 gives 2, and 31 to 38 gives 3; the
        // default of 8 yields "Hit Level = 0".
        int level = CommandCount <= 12 ? 0
                   : CommandCount <= 19 ? 1
                   : CommandCount <= 30 ? 2
                   : 3;
        return string.Format("Hit Level = {0}", level);
      }
    }
  }
}
