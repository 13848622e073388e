/*
 * Holds debounce settings for binding: a fixed list of selectable debounce values, separate direct
 * and matrix debounce values with their power-on trigger flags, and a per-pin short-debounce
 * checklist. The constructor builds the value list. SetShortDebounce fills the checklist
 * afterwards, and ShortDebounceVisible is recomputed from it on each read without raising a change
 * notification.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Debounce
{
  public class NX1DebounceViewModel : ViewModelBase
  {
    public NX1DebounceViewModel()
    {
      // The choices are 1 and 2, then every multiple of 4 from 4 to 1000, giving 252 entries in
      // all (2 + 250).
      this.DebounceList.Add(1);
      this.DebounceList.Add(2);
      for (int i = 4; i <= 1000; i += 4)
        this.DebounceList.Add(i);
    }
    public ObservableCollection<int> DebounceList { get; } = new ObservableCollection<int>();

    public void SetShortDebounce(IList<IoPin> pins, IList<IoPin> shortDebounces)
    {
      foreach (IoPin pin in pins)
      {
        // A pin is checked when shortDebounces holds a pin equal to it by Equals; Items is never
        // cleared, so a second call appends every pin again.
        Items.Add(new ShortDebounceItem(pin) { Checked = shortDebounces.FirstOrDefault(p => p.Equals(pin)) != null});
      }
    }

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

    public bool ShortDebounceVisible
    {
      get { return Items.Count > 0; }
    }
  }
}
