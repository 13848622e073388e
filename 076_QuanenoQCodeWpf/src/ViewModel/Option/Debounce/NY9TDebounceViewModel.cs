/*
 * Holds a single debounce value, a power-on trigger flag and a per-pin short-debounce checklist,
 * and both list properties can be replaced as a whole. The debounce list starts empty and is
 * filled only by SetDebounce, whose content depends on the time base. SetShortDebounce fills the
 * checklist.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Debounce
{
  public class NY9TDebounceViewModel : ViewModelBase
  {
    private ObservableCollection<int> _debounceList = new ObservableCollection<int>();
    private ObservableCollection<ShortDebounceItem> _items = new ObservableCollection<ShortDebounceItem>();

    public void SetDebounce(TimeBaseMode timeBase)
    {
      // With TIMEBASE_10ms the list is the multiples of 4 from 4 to 1000 (250 values); any other
      // mode puts 1 and 2 in front, for 252 values. The list is not cleared, so a second call
      // appends another full run.
      if (timeBase != TimeBaseMode.TIMEBASE_10ms)
      {
        this._debounceList.Add(1);
        this._debounceList.Add(2);
      }
      for (int i = 4; i <= 1000; i += 4)
        this._debounceList.Add(i);
    }

    public void SetShortDebounce(IList<IoPin> pins, IList<IoPin> shortDebounces)
    {
      foreach (IoPin pin in pins)
      {
        Items.Add(new ShortDebounceItem(pin) { Checked = shortDebounces.FirstOrDefault(p => p.Equals(pin)) != null });
      }
    }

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

    public ObservableCollection<int> DebounceList
    {
      get { return this._debounceList; }
      set
      {
        if (this._debounceList != value)
        {
          this._debounceList = value;
          this.RaisePropertyChanged("DebounceList");
        }
      }
    }
    public ObservableCollection<ShortDebounceItem> Items
    {
      get { return this._items; }
      set
      {
        if (this._items != value)
        {
          this._items = value;
          this.RaisePropertyChanged("Items");
        }
      }
    }

    public bool ShortDebounceVisible
    {
      // Reads the backing field, so it follows a collection assigned through Items; it raises no
      // notification of its own.
      get { return _items.Count > 0; }
    }
  }
}
