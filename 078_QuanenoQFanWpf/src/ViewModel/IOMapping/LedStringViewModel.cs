/*
 * Edits how the LEDs of one LED string map to chip pins in a dialog. Create reads the P0 pins:
 * pins with Feet below 8 become rows of two LED slots, and pins with Feet 8 to 15 become candidate
 * detect pins. LED numbers up to LedCount that no pin holds are added to the first pin with room.
 * Rows are taken in the dictionary's enumeration order; the first four go to Left and the rest to
 * Right. Changing LedCount renumbers the slots. Reorder clears every slot so the user can number
 * them by clicking, and DefaultOrder numbers them in sequence. Each change of Used re-runs
 * CheckDuplicated_Pin, which reports through IDataErrorInfo when the detect pin also carries LEDs.
 * OK can run only once every LED has a number, and Data reads the result back.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
  class LedStringViewModel : GalaSoft.MvvmLight.ViewModelBase, System.ComponentModel.IDataErrorInfo
  {
    #region Property
    private int _MaxLedCount;
    private int _LedCount;
    private ChipPin _Detect;
    private IList<ChipPin> _FreePins;
    #endregion

    #region Create
    public static LedStringViewModel Create(DataItem data)
    {
      // Object initializers assign in the order written, so MaxLedCount is set before LedCount and
      // LedCount is clamped to the chip's maximum; Left and Right are still empty here, so
      // ModifyLED changes nothing.
      var vm = new LedStringViewModel()
      {
        FreePins = new List<ChipPin>(),
        MaxLedCount = data.Chip.MaxLEDCount,
        LedCount = data.PicService.LedCount,
      };

      var Mappings = new Dictionary<ChipPin, List<LEDNO>>();
      foreach (var pin in data.PinManager.Pins)
      {
        if (pin.Port == MicronPort.P0)
        {
          if (pin.Feet < 8)
          {
            Mappings[pin] = new List<LEDNO>();
            foreach (var led in data.PinManager.GetPinUsed(pin))
            {
              // Each pin keeps at most MaxLEDofPin entries, and entries whose numeric value is
              // above LedCount are dropped.
              if (Mappings[pin].Count < data.Chip.MaxLEDofPin && (int)led <= vm.LedCount)
              {
                Mappings[pin].Add(led);
              }
            }
          }
          else if (pin.Feet < 16)
          {
            vm.FreePins.Add(pin);
          }
        }
      }

      for (int led = 1; led <= vm.LedCount; led++)
      {
        // FirstOrDefault on a dictionary returns a default pair with a null Key when no pin holds
        // this LED, which is what the next test detects.
        var v = Mappings.FirstOrDefault(x => x.Value.Contains((LEDNO)led));
        if (v.Key == null)
        {
          // The LED goes to the first pin that holds no Detect and is below capacity. Example:
          // with MaxLEDofPin 2, pins A=[1] and B=[] and LedCount 3, LED 2 goes to A and LED 3 goes
          // to B.
          var free = Mappings.FirstOrDefault(x => !x.Value.Contains(LEDNO.Detect) && x.Value.Count < data.Chip.MaxLEDofPin);
          Mappings[free.Key].Add((LEDNO)led);
        }
      }

      foreach (var item in Mappings)
      {
        // An empty list is passed as null, and Add treats null as both slots empty.
        vm.Add(item.Key, item.Value.Count > 0 ? item.Value : null, vm.Left.Count < 4 ? LayoutType.Left : LayoutType.Right);
      }
      ChipPin Detect;
      // The pin already mapped to Detect is kept only if it is one of the free pins; otherwise the
      // first free pin is used, or null if there is none.
      if (data.PinManager.GetPinByUsed(LEDNO.Detect, out Detect) && vm.FreePins.Contains(Detect))
      {
        vm.Detect = Detect;
      }
      else
      {
        vm.Detect = vm.FreePins.FirstOrDefault(p => !Mappings.ContainsKey(p));
      }

      return vm;
    }
    /// <summary>
    /// The slots get their Used values before the handlers are attached, so these initial values do
    /// not trigger CheckDuplicated_Pin. A type that is neither Left nor Right leaves LED0 and LED1
    /// null.
    /// </summary>
    public void Add(ChipPin pin, IList<LEDNO> used, LayoutType type)
    {
      var model = new LedStringModel { Pin = pin };
      if (type == LayoutType.Left)
      {
        model.LED0 = new LEDString_L();
        model.LED1 = new LEDString_L();
        Left.Add(model);
      }
      else if (type == LayoutType.Right)
      {
        model.LED0 = new LEDString_R();
        model.LED1 = new LEDString_R();
        Right.Add(model);
      }
      // Only the first two entries are used; a missing entry, or one not above zero, leaves the
      // slot as None.
      model.LED0.Used = used != null && used.Count > 0 && used[0] > 0 ? used[0] : LEDNO.None;
      model.LED1.Used = used != null && used.Count > 1 && used[1] > 0 ? used[1] : LEDNO.None;
      model.LED0.PropertyChanged += LED_PropertyChanged;
      model.LED1.PropertyChanged += LED_PropertyChanged;

      model.LED0.MouseDownEvent += LED_MouseDownEvent;
      model.LED1.MouseDownEvent += LED_MouseDownEvent;
    }

    private void LED_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (sender is LEDViewModel && e.PropertyName == "Used")
      {
        CheckDuplicated_Pin();
      }
    }

    public int MaxLedCount
    {
      get { return _MaxLedCount; }
      set
      {
        if (_MaxLedCount != value)
        {
          _MaxLedCount = value;
          RaisePropertyChanged(() => this.MaxLedCount);

          // LedItems holds 1..n in order, so removing the value equal to Count removes the last
          // item. Example: going from 5 to 3 removes 5 and then 4.
          while (LedItems.Count > value)
          {
            //由後往前移除
            LedItems.Remove(LedItems.Count);
          }
          while (LedItems.Count < value)
          {
            LedItems.Add(LedItems.Count + 1);
          }
        }
      }
    }
    public int LedCount
    {
      get { return _LedCount; }
      set
      {
        // Values above MaxLedCount are clamped; the clamped value is then compared with the
        // current one.
        if (value > MaxLedCount)
        {
          value = MaxLedCount;
        }
        if (_LedCount != value)
        {
          // ModifyLED compares the old LedCount with the new value, so it must run before
          // _LedCount is updated. ReorderCount is then set to the new count, which makes the order
          // count as complete again.
          ModifyLED(value);
          _LedCount = value;
          ReorderCount = value;
          RaisePropertyChanged(() => this.LedCount);
          CheckDuplicated_Pin();
        }
      }
    }

    private bool _LedCountEnable = true;

    public bool LedCountEnable
    {
      get { return _LedCountEnable; }
      set
      {
        if (_LedCountEnable != value)
        {
          _LedCountEnable = value;
          RaisePropertyChanged(() => this.LedCountEnable);
        }
      }
    }

    /// <summary>
    /// 設置LED數量
    /// </summary>
    /// <param name="value"></param>
    private void ModifyLED(int value)
    {
      // When the count shrinks, every slot numbered above the new count is emptied and the lower
      // numbers stay where they are.
      if (LedCount > value)
      {
        foreach (var item in Left)
        {
          if ((int)item.LED0.Used > value)
          {
            item.LED0.Used = LEDNO.None;
          }
          if ((int)item.LED1.Used > value)
          {
            item.LED1.Used = LEDNO.None;
          }
        }
        foreach (var item in Right)
        {
          if ((int)item.LED0.Used > value)
          {
            item.LED0.Used = LEDNO.None;
          }
          if ((int)item.LED1.Used > value)
          {
            item.LED1.Used = LEDNO.None;
          }
        }
      }
      // When the count grows, the new numbers fill empty slots in order: Left rows first, then
      // Right, LED0 before LED1. Example: going from 3 to 5 gives 4 and 5 to the first two empty
      // slots. If there are fewer empty slots than new numbers, the rest are not placed.
      if (LedCount < value)
      {
        var virtual_used = LedCount + 1;
        foreach (var item in Left)
        {
          if (item.LED0.Used == LEDNO.None)
          {
            item.LED0.Used = (LEDNO)virtual_used;
            virtual_used++;
            if (virtual_used > value) return;
          }
          if (item.LED1.Used == LEDNO.None)
          {
            item.LED1.Used = (LEDNO)virtual_used;
            virtual_used++;
            if (virtual_used > value) return;
          }
        }
        foreach (var item in Right)
        {
          if (item.LED0.Used == LEDNO.None)
          {
            item.LED0.Used = (LEDNO)virtual_used;
            virtual_used++;
            if (virtual_used > value) return;
          }
          if (item.LED1.Used == LEDNO.None)
          {
            item.LED1.Used = (LEDNO)virtual_used;
            virtual_used++;
            if (virtual_used > value) return;
          }
        }
      }
    }


    /// <summary>
    /// Left and Right are created once, and their contents are only added to in Create.
    /// </summary>
    public List<LedStringModel> Left { get; } = new List<LedStringModel>();
    public List<LedStringModel> Right { get; } = new List<LedStringModel>();

    /// <summary>
    /// Holds the values 1..MaxLedCount, kept in step by the MaxLedCount setter.
    /// </summary>
    public IList<int> LedItems { get; } = new List<int>();
    public ChipPin Detect
    {
      get { return _Detect; }
      set
      {
        if (_Detect != value)
        {
          _Detect = value;
          // The check runs before the change notification, so DetectDuplicted is already current
          // when bindings re-read Detect.
          CheckDuplicated_Pin();
          RaisePropertyChanged(() => this.Detect);
        }
      }
    }

    public IList<ChipPin> FreePins
    {
      get { return _FreePins; }
      set
      {
        if (_FreePins != value)
        {
          _FreePins = value;
        }
      }
    }

    public void CheckDuplicated_Pin()
    {
      bool duplicated = false;
      // In each list, only the first row whose pin equals Detect is checked. A match in Right
      // overwrites the result from Left.
      foreach (var item in Left)
      {
        if (item.Pin.Equals(Detect))
        {
          duplicated = item.LED0.Used > 0 || item.LED1.Used > 0;
          break;
        }
      }
      foreach (var item in Right)
      {
        if (item.Pin.Equals(Detect))
        {
          duplicated = item.LED0.Used > 0 || item.LED1.Used > 0;
          break;
        }
      }

      // The DetectDuplicted setter raises a change for Detect, which makes WPF re-read the
      // "Detect" error from the indexer.
      DetectDuplicted = duplicated;
    }

    /// <summary>
    /// Only the "Detect" column can have an error: a pin-in-use message when DetectDuplicted is
    /// set, and an empty string otherwise.
    /// </summary>
    public string this[string columnName]
    {
      get
      {
        string result;
        if (columnName == "Detect")
        {
          result = DetectDuplicted ? MessageService.GetMessage(Id.Text_Error_PinUsed, Detect) : string.Empty;
        }
        else
        {
          result = string.Empty;
        }
        return result;
      }
    }

    public string Error => string.Empty;

    public bool Valid { get; private set; } = true;
    public bool DetectDuplicted
    {
      get { return _DetectDuplicted; }
      set
      {
        if (_DetectDuplicted != value)
        {
          _DetectDuplicted = value;
          RaisePropertyChanged(() => this.Detect);
        }
      }
    }

    /// <summary>
    /// A new dictionary is built on each read. Rows with no assigned LEDs map to an empty list, and
    /// LED0's number comes before LED1's.
    /// </summary>
    public Dictionary<ChipPin, List<LEDNO>> Data
    {
      get
      {
        var result = new Dictionary<ChipPin, List<LEDNO>>();
        foreach (var item in Left)
        {
          List<LEDNO> List = new List<LEDNO>();
          if (item.LED0.Used > 0) List.Add(item.LED0.Used);
          if (item.LED1.Used > 0) List.Add(item.LED1.Used);
          result[item.Pin] = List;
        }
        foreach (var item in Right)
        {
          List<LEDNO> List = new List<LEDNO>();
          if (item.LED0.Used > 0) List.Add(item.LED0.Used);
          if (item.LED1.Used > 0) List.Add(item.LED1.Used);
          result[item.Pin] = List;
        }
        return result;
      }
    }


    #endregion

    #region Reorder
    public int ReorderCount
    {
      get { return _ReorderCount; }
      set
      {
        if (_ReorderCount != value)
        {
          _ReorderCount = value;
          RaisePropertyChanged(() => this.ReorderCount);
          RaisePropertyChanged(() => this.ReorderText);
        }
      }
    }

    /// <summary>
    /// The text is raised only from the ReorderCount setter; for example, two of three LEDs
    /// numbered gives "Count : 2/3".
    /// </summary>
    public string ReorderText => $"Count : {ReorderCount}/{LedCount}";
    private bool _DetectDuplicted;
    private int _ReorderCount;
    private ICommand _ReorderCommand;
    private ICommand _DefaultOrderCommand;
    private ICommand _OKCommand;

    public ICommand ReorderCommand { get { return _ReorderCommand ?? (_ReorderCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Reorder)); } }
    /// <summary>
    /// This starts click-to-number mode. Setting ReorderCount to 0 disables OK, and every slot is
    /// emptied so that LED_MouseDownEvent can number them one by one.
    /// </summary>
    private void Reorder()
    {
      ReorderCount = 0;
      LedCountEnable = false;
      foreach (var item in Left)
      {
        item.LED0.Used = LEDNO.None;
        item.LED1.Used = LEDNO.None;
      }
      foreach (var item in Right)
      {
        item.LED0.Used = LEDNO.None;
        item.LED1.Used = LEDNO.None;
      }
    }
    private void LED_MouseDownEvent(LEDViewModel m)
    {
      // Clicks are ignored once every LED is numbered or when the slot already has a number.
      // Example: with LedCount 3, clicking three empty slots gives them 1, 2 and 3. After the
      // third click, LedCountEnable and OK are available again.
      if (ReorderCount == LedCount || m.Used != LEDNO.None) return;
      m.Used = (LEDNO)(ReorderCount + 1);
      ReorderCount++;
      LedCountEnable = ReorderCount == LedCount;
    }

    public ICommand DefaultOrderCommand { get { return _DefaultOrderCommand ?? (_DefaultOrderCommand = new GalaSoft.MvvmLight.Command.RelayCommand(DefaultOrder)); } }
    /// <summary>
    /// The shared index runs across Left and then Right, so the numbers continue from one list into
    /// the next.
    /// </summary>
    private void DefaultOrder()
    {
      LedCountEnable = false;
      int index = 1;
      foreach (var item in Left)
      {
        DefaultOrder(item, ref index);
      }
      foreach (var item in Right)
      {
        DefaultOrder(item, ref index);
      }
      ReorderCount = LedCount;
      LedCountEnable = true;
    }

    private void DefaultOrder(LedStringModel m, ref int index)
    {
      // Numbers past LedCount are not used, so every slot after the last LED is set to None.
      if (index <= LedCount)
      {
        m.LED0.Used = (LEDNO)index;
        index++;
      }
      else
      {
        m.LED0.Used = LEDNO.None;
      }
      if (index <= LedCount)
      {
        m.LED1.Used = (LEDNO)index;
        index++;
      }
      else
      {
        m.LED1.Used = LEDNO.None;
      }
    }

    public ICommand OKCommand { get { return _OKCommand ?? (_OKCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(OK, CanOK)); } }
    /// <summary>
    /// OK is allowed only when the number of LEDs assigned equals LedCount.
    /// </summary>
    private bool CanOK(Window w)
    {
      return ReorderCount == LedCount;
    }
    private void OK(Window w)
    {
      // For a window opened with ShowDialog, setting DialogResult closes it and returns true to
      // the caller.
      w.DialogResult = true;
    }
    #endregion
  }

  /// <summary>
  /// One P0 pin row with its two LED slots. Create fills the slots from the pin's first two LED
  /// entries.
  /// </summary>
  public class LedStringModel : GalaSoft.MvvmLight.ViewModelBase
  {
    public ChipPin Pin { get; set; }
    public LEDViewModel LED0 { get; set; }
    public LEDViewModel LED1 { get; set; }
  }
}
