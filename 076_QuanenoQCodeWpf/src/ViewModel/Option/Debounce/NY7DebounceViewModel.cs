/*
 * Holds debounce options with separate direct and matrix debounce values and power-on triggers, a
 * scan setup time and key interval, and a per-pin short-debounce checklist. The constructor builds
 * the debounce list with two step sizes, the setup times are fixed, and KeyIntervalList starts
 * empty. Scalar setters notify only on a real change. SetShortDebounce fills Items after
 * construction, and ShortDebounceVisible is true once Items holds an item.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Debounce
{
  public class NY7DebounceViewModel : ViewModelBase
  {
    public NY7DebounceViewModel()
    {
      // Steps of 4 run up to 512 and steps of 8 after it: 1, 2, then 4..512 (128 values), then
      // 520..1000 (61 values), 191 entries in all, so 516 is not offered.
      this.DebounceList.Add(1);
      this.DebounceList.Add(2);
      for (int i = 4; i <= 512; i += 4)
        this.DebounceList.Add(i);
      for (int i = 520; i <= 1000; i += 8)
        this.DebounceList.Add(i);
    }

    public void SetShortDebounce(IList<IoPin> pins, IList<IoPin> shortDebounces)
    {
      foreach (IoPin pin in pins)
      {
        // Checked is true when a pin equal by Equals appears in shortDebounces; Items keeps
        // earlier entries, so each call appends.
        Items.Add(new ShortDebounceItem(pin) { Checked = shortDebounces.FirstOrDefault(p => p.Equals(pin)) != null });
      }
    }

    public ObservableCollection<int> DebounceList { get; } = new ObservableCollection<int>();
    /// <summary>
    /// Setup times step by 256 from 0 to 1024.
    /// </summary>
    public ObservableCollection<int> SetupTimeList { get; } = new ObservableCollection<int>(new int[] { 0, 256, 512, 768, 1024 });
    public ObservableCollection<int> KeyIntervalList { get; } = new ObservableCollection<int>();
    public ObservableCollection<ShortDebounceItem> Items { get; } = new ObservableCollection<ShortDebounceItem>();

    private bool _directPowerOnTrigger = false;
    public bool DirectPowerOnTrigger
    {
      get { return this._directPowerOnTrigger; }
      set
      {
        if (this._directPowerOnTrigger != value)
        {
          this._directPowerOnTrigger = value;
          this.RaisePropertyChanged("DirectPowerOnTrigger");
        }
      }
    }

    private bool _matrixPowerOnTrigger = false;
    public bool MatrixPowerOnTrigger
    {
      get { return this._matrixPowerOnTrigger; }
      set
      {
        if (this._matrixPowerOnTrigger != value)
        {
          this._matrixPowerOnTrigger = value;
          this.RaisePropertyChanged("MatrixPowerOnTrigger");
        }
      }
    }

    private int _directDebounce = 0;
    public int DirectDebounce
    {
      get { return this._directDebounce; }
      set
      {
        if (this._directDebounce != value)
        {
          this._directDebounce = value;
          this.RaisePropertyChanged("DirectDebounce");
        }
      }
    }

    private int _matrixDebounce = 0;
    public int MatrixDebounce
    {
      get { return this._matrixDebounce; }
      set
      {
        if (this._matrixDebounce != value)
        {
          this._matrixDebounce = value;
          this.RaisePropertyChanged("MatrixDebounce");
        }
      }
    }

    private int _scanSetupTime = 0;
    public int ScanSetupTime
    {
      get { return this._scanSetupTime; }
      set
      {
        if (this._scanSetupTime != value)
        {
          this._scanSetupTime = value;
          this.RaisePropertyChanged("ScanSetupTime");
        }
      }
    }

    private int _scanKeyInterval = 0;
    public int ScanKeyInterval
    {
      get { return this._scanKeyInterval; }
      set
      {
        if (this._scanKeyInterval != value)
        {
          this._scanKeyInterval = value;
          this.RaisePropertyChanged("ScanKeyInterval");
        }
      }
    }

    public bool ShortDebounceVisible
    {
      // Computed on each read with no change notification, so it reflects Items only at the moment
      // a binding reads it.
      get { return Items.Count > 0; }
    }
  }
}
