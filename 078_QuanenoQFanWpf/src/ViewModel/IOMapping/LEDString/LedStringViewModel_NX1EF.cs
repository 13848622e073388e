/*
 * Builds an editable assignment of LED numbers to chip pins for a dialog, with two slots per pin.
 * Create takes the PortG pins with feet 4 to 7 and keeps their existing LED numbers, within the
 * per-pin limit and the LED count. It hands any LED numbers left over to pins that still have
 * room, then Add turns each pin into a row with LED0 and LED1 slots. After that, changing LedCount
 * trims or extends the numbering, Reorder clears every slot so mouse clicks renumber them in click
 * order, and DefaultOrder numbers them in sequence. OK is allowed only while ReorderCount equals
 * LedCount, and Data reads the result back as pin to LED list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace Quaneno.QFan.Wpf.ViewModel.IOMapping.LEDString
{
    internal class LedStringViewModel_NX1EF : ViewModelBase
    {
        public static LedStringViewModel_NX1EF Create(DataItem data)
        {
            // MaxLedCount is assigned first because the LedCount setter clamps to it. When
            // LedCount is set, Right is still empty, so ModifyLED changes nothing and ReorderCount
            // simply becomes equal to LedCount.
            LedStringViewModel_NX1EF vm = new LedStringViewModel_NX1EF()
            {
                MaxLedCount = data.Chip.MaxLEDCount,
                LedCount = data.PicService.LedCount
            };

            Dictionary<ChipPin, List<LEDNO>> ui = new Dictionary<ChipPin, List<LEDNO>>();
            foreach (ChipPin p in data.PinManager.Pins)
            {
                // Only feet 4, 5, 6 and 7 pass, so at most four pins take part.
                if (p.Port == MicronPort.PortG && p.Feet > 3 && p.Feet < 8)
                {
                    ui[p] = new List<LEDNO>();
                    foreach (LEDNO led in data.PinManager.GetPinUsed(p))
                    {
                        // Keeps at most MaxLEDofPin numbers per pin and drops any number above the
                        // current LED count.
                        if (ui[p].Count < data.Chip.MaxLEDofPin && (int)led <= vm.LedCount)
                        {
                            ui[p].Add(led);
                        }
                    }
                }
            }
            // Every LED number from 1 to LedCount that no pin holds yet goes to the first pin, in
            // dictionary order, that has fewer than MaxLEDofPin entries. For example, with two
            // empty pins, a limit of 2 and LedCount 3, the first pin gets 1 and 2 and the second
            // gets 3.
            for (int led = 1; led <= vm.LedCount; led++)
            {
                // A default KeyValuePair has a null Key, which means no pin holds this number.
                var check = ui.FirstOrDefault(x => x.Value.Contains((LEDNO)led));
                if (check.Key == null)
                {
                    var add = ui.FirstOrDefault(x => x.Value.Count < data.Chip.MaxLEDofPin);
                    ui[add.Key].Add((LEDNO)led);
                }
            }
            foreach (var map in ui)
            {
                // An empty list is passed as null, so both slots of that row start unused.
                vm.Add(map.Key, map.Value.Count > 0 ? map.Value : null);
            }
            return vm;
        }
        /// <summary>
        /// Appends one row to Right for the pin. Only the first two entries of used are shown, in
        /// LED0 and LED1, and a slot gets -1 when its entry is missing or not positive. Both slots
        /// are wired to the click handler that is used for reordering.
        /// </summary>
        public void Add(ChipPin pin, IList<LEDNO> used)
        {
            LedStringModel item = new LedStringModel()
            {
                Pin = pin,
            };
            item.LED0 = new LEDString_R();
            item.LED1 = new LEDString_R();

            Right.Add(item);

            item.LED0.Used = (LEDNO)((used != null && used.Count > 0 && (int)used[0] > 0) ? (int)used[0] : -1);
            item.LED1.Used = (LEDNO)((used != null && used.Count > 1 && (int)used[1] > 0) ? (int)used[1] : -1);
            item.LED0.MouseDownEvent += new Action<LEDViewModel>(LED_MouseDownEvent);
            item.LED1.MouseDownEvent += new Action<LEDViewModel>(LED_MouseDownEvent);
        }
        public List<LedStringModel> Right { get; } = new List<LedStringModel>();

        /// <summary>
        /// Holds the numbers 1 to MaxLedCount for selection, and the MaxLedCount setter keeps it in
        /// step.
        /// </summary>
        public IList<int> LedItems { get; } = new List<int>();

        private int _MaxLedCount;
        public int MaxLedCount
        {
            get { return _MaxLedCount; }
            set
            {
                if (_MaxLedCount != value)
                {
                    _MaxLedCount = value;
                    RaisePropertyChanged("MaxLedCount");
                    while (LedItems.Count > value)
                    {
                        // The items are always 1..n, so removing the value equal to Count removes
                        // the last item. For example, with 1..5 and a new value of 3, 5 is removed
                        // and then 4.
                        LedItems.Remove(LedItems.Count);
                    }
                    while (LedItems.Count < value)
                    {
                        LedItems.Add(LedItems.Count + 1);
                    }
                }
            }
        }
        private int _LedCount;
        public int LedCount
        {
            get { return _LedCount; }
            set
            {
                // Values above MaxLedCount are clamped: with a maximum of 8, setting 10 stores 8.
                if (value > MaxLedCount)
                {
                    value = MaxLedCount;
                }
                if (_LedCount != value)
                {
                    // ModifyLED runs before _LedCount is updated, because it compares the old
                    // count with the new value.
                    ModifyLED(value);
                    _LedCount = value;
                    // ReorderCount follows the new count, so the numbering still counts as
                    // complete and OK stays available.
                    ReorderCount = value;
                    RaisePropertyChanged("LedCount");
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
                    RaisePropertyChanged("LedCountEnable");
                }
            }
        }
        /// <summary>
        /// 编辑LED顺序
        /// </summary>
        /// <param name="value"></param>
        private void ModifyLED(int value)
        {
            // When the count shrinks, any slot numbered above the new count is cleared. An
            // unchanged count does nothing.
            if (LedCount > value)
            {
                foreach (var model in Right)
                {
                    if ((int)model.LED0.Used > value)
                    {
                        model.LED0.Used = LEDNO.None;
                    }
                    if ((int)model.LED1.Used > value)
                    {
                        model.LED1.Used = LEDNO.None;
                    }
                }
            }

            // When the count grows, numbers from the old count plus 1 are given to None slots in
            // row order, LED0 before LED1. For example, going from 3 to 5 with rows [1,2],
            // [3,None], [None,None] gives the second row LED1=4 and the third row LED0=5. If there
            // are too few None slots, the remaining numbers are left unassigned.
            if (LedCount < value)
            {
                int i = LedCount + 1;
                foreach (var model in Right)
                {
                    if (model.LED0.Used == LEDNO.None)
                    {
                        model.LED0.Used = (LEDNO)i;
                        i++;
                        if (i > value)
                        {
                            // The break leaves the whole row loop, so no later slot gets a number
                            // beyond value.
                            break;
                        }
                    }
                    if (model.LED1.Used == LEDNO.None)
                    {
                        model.LED1.Used = (LEDNO)i;
                        i++;
                        if (i > value)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every row appears in the result. Its list holds the positive slot numbers in LED0 then
        /// LED1 order, and it is empty rather than missing when neither slot is set.
        /// </summary>
        public Dictionary<ChipPin, List<LEDNO>> Data
        {
            get
            {
                Dictionary<ChipPin, List<LEDNO>> data = new Dictionary<ChipPin, List<LEDNO>>();
                foreach (var m in Right)
                {
                    List<LEDNO> used = new List<LEDNO>();
                    if ((int)m.LED0.Used > 0)
                    {
                        used.Add(m.LED0.Used);
                    }
                    if ((int)m.LED1.Used > 0)
                    {
                        used.Add(m.LED1.Used);
                    }
                    data[m.Pin] = used;
                }
                return data;
            }
        }

        /// <summary>
        /// Counts how many slots have been numbered in the current click reorder. The ReorderText
        /// notification is raised with it because that text is built from this value.
        /// </summary>
        int _ReorderCount;
        public int ReorderCount
        {
            get { return _ReorderCount; }
            set
            {
                if (_ReorderCount != value)
                {
                    _ReorderCount = value;
                    RaisePropertyChanged("ReorderCount");
                    RaisePropertyChanged("ReorderText");
                }
            }
        }

        /// <summary>
        /// For example, "Count : 2/5" after two clicks with five LEDs.
        /// </summary>
        public string ReorderText { get { return string.Format("Count : {0}/{1}", ReorderCount, LedCount); } }
        ICommand _ReorderCommand;
        public ICommand ReorderCommand { get { return _ReorderCommand ?? (_ReorderCommand = new RelayCommand(Reorder)); } }
        /// <summary>
        /// Clears every slot and locks LedCount editing until clicks have numbered all LEDs again.
        /// </summary>
        private void Reorder()
        {
            ReorderCount = 0;
            LedCountEnable = false;
            foreach (var item in Right)
            {
                item.LED0.Used = LEDNO.None;
                item.LED1.Used = LEDNO.None;
            }
        }
        private void LED_MouseDownEvent(LEDViewModel m)
        {
            // Clicks are ignored once all numbers are handed out or when the slot already has a
            // number.
            if (ReorderCount == LedCount || m.Used != LEDNO.None)
            {
                return;
            }
            // Clicks number the slots 1, 2, 3 in click order. With LedCount 3, the third click
            // makes ReorderCount equal LedCount and unlocks LedCount editing.
            m.Used = (LEDNO)(ReorderCount + 1);
            ReorderCount++;
            LedCountEnable = ReorderCount == LedCount;
        }
        public ChipPin Detect { get; } = new ChipPin(MicronPort.PortG, 15);

        ICommand _DefaultOrderCommand;
        public ICommand DefaultOrderCommand { get { return _DefaultOrderCommand ?? (_DefaultOrderCommand = new RelayCommand(DefaultOrder)); } }

        /// <summary>
        /// Numbers the rows in sequence, sets ReorderCount to LedCount so OK becomes available, and
        /// unlocks count editing.
        /// </summary>
        private void DefaultOrder()
        {
            LedCountEnable = false;
            int index = 1;
            foreach (var m in Right)
            {
                DefaultOrder(m, ref index);
            }
            ReorderCount = LedCount;
            LedCountEnable = true;
        }
        /// <summary>
        /// Shares index across rows, giving LED0 and then LED1 the next number while any remain and
        /// clearing the slot otherwise. For example, LedCount 3 over two rows gives [1,2] and
        /// [3,None].
        /// </summary>
        private void DefaultOrder(LedStringModel m, ref int index)
        {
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
        ICommand _OKCommand;
        public ICommand OKCommand { get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, CanOK)); } }
        private bool CanOK(Window w)
        {
            return ReorderCount == LedCount;
        }
        private void OK(Window w)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller.
            w.DialogResult = true;
        }
    }
}
