/*
 * Holds one set of debounce options: a single debounce value and power-on trigger flag, a scan
 * interval and scan setup time picked from fixed lists, and a per-pin short-debounce checklist.
 * Each scalar setter raises a change notification only when the value actually differs.
 * SetShortDebounce fills the checklist after construction, and ShortDebounceVisible reports
 * whether the checklist holds any item.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Debounce
{
  public class NY4DebounceViewModel : ViewModelBase
  {
    public NY4DebounceViewModel()
    {
      // Gives 1, 2 and the multiples of 4 up to 1000, which is 252 values.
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
        // Membership is tested with Equals against each pin of shortDebounces; repeated calls add
        // every pin again because Items is not cleared.
        Items.Add(new ShortDebounceItem(pin) { Checked = shortDebounces.FirstOrDefault(p => p.Equals(pin)) != null });
      }
    }

    public ObservableCollection<ShortDebounceItem> Items { get; } = new ObservableCollection<ShortDebounceItem>();

    public ObservableCollection<int> ScanIntervalList { get; } = new ObservableCollection<int>(new int[] { 0, 1, 2, 3, 4 });
    /// <summary>
    /// Setup times rise in steps of 512 from 0 to 1536, while scan intervals run from 0 through 4.
    /// </summary>
    public ObservableCollection<int> SetupTimeList { get; } = new ObservableCollection<int>(new int[] { 0, 512, 1024, 1536 });

    private bool _powerOnTrigger = false;
    public bool PowerOnTrigger
    {
      get { return this._powerOnTrigger; }
      set
      {
        if (this._powerOnTrigger != value)
        {
          this._powerOnTrigger = value;
          this.RaisePropertyChanged("PowerOnTrigger");
        }
      }
    }

    private int _debounce = 0;
    public int Debounce
    {
      get { return this._debounce; }
      set
      {
        if (this._debounce != value)
        {
          this._debounce = value;
          this.RaisePropertyChanged("Debounce");
        }
      }
    }

    private int _scanInterval = 0;
    public int ScanInterval
    {
      get { return this._scanInterval; }
      set
      {
        if (this._scanInterval != value)
        {
          this._scanInterval = value;
          this.RaisePropertyChanged("ScanInterval");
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

    public bool ShortDebounceVisible
    {
      get { return Items.Count > 0; }
    }
  }
}
