/*
 * Assigns single-color LED numbers and one detect role to chip pins in a dialog. Create seeds a
 * pin-to-role map from the current mapping, fills gaps, splits pins into Left and Right columns
 * and subscribes to each LED's clicks. Reorder followed by clicks, DefaultOrder, or a LedCount
 * change renumbers the LEDs. ReorderCount tracks progress and gates both LedCount editing and OK,
 * and Data reads the result back.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
	class MonoLedViewModel : ViewModelBase
	{

		int _MaxLedCount;
		int _LedCount;
		int _ReorderCount;

		ICommand _ReorderCommand;
		ICommand _DefaultOrderCommand;
		ICommand _OKCommand;


		public static MonoLedViewModel Create(DataItem data)
		{
			// MaxLedCount must be set first because the LedCount setter clamps to it; both run
			// before any model exists, so ModifyLED changes nothing here.
			MonoLedViewModel vm = new MonoLedViewModel()
			{
				MaxLedCount = data.Chip.MaxLEDCount,
				LedCount = data.PicService.LedCount,
			};

			var dict = new Dictionary<ChipPin, LEDNO>();

			foreach (var p in data.PinManager.Pins)
			{
				dict[p] = LEDNO.None;
			}

			// set detect pin
			if (data.PinManager.GetPinByUsed(LEDNO.Detect, out ChipPin detect)
				&& data.PinManager.GetPinAvailable(detect, LEDNO.Detect)
				&& dict[detect] == LEDNO.None)
			{
				// The recorded detect pin keeps its role only if it can still serve as detect and
				// is still unassigned.
				dict[detect] = LEDNO.Detect;
			}
			else
			{
				// Otherwise the first unassigned pin able to serve as detect takes the role.
				var dPin = dict.FirstOrDefault((x) => x.Value == LEDNO.None && data.PinManager.GetPinAvailable(x.Key, LEDNO.Detect));
				dict[dPin.Key] = LEDNO.Detect;
			}


			// LEDs 1 to LedCount keep their recorded pin while it is still free; the others are
			// queued and later placed on the first unassigned pins.
			List<LEDNO> needDefaultOrder = new List<LEDNO>();
			for (int i = 1; i <= vm.LedCount; i++)
			{
				if (Enum.TryParse($"LED{i}", out LEDNO led))
				{
					if (data.PinManager.GetPinByUsed(led, out ChipPin result) && dict[result] == LEDNO.None)
					{
						dict[result] = led;
					}
					else
					{
						needDefaultOrder.Add(led);
					}
				}
			}

			foreach (var led in needDefaultOrder)
			{
				var pin = dict.FirstOrDefault((x) => x.Value == LEDNO.None);
				dict[pin.Key] = led;
			}

			// Pins go Left until that column holds half the pins rounded up, then Right: with 7
			// pins half is 4, giving 4 left and 3 right.
			var half = Math.Ceiling(data.PinManager.PinCount / 2d);
			foreach (var item in dict)
			{
				vm.Add(item.Key, item.Value, vm.Left.Count >= half ? LayoutType.Right : LayoutType.Left, data.PinManager);
			}
			return vm;
		}

		public List<MonoLedModel> Left { get; } = new List<MonoLedModel>();

		public List<MonoLedModel> Right { get; } = new List<MonoLedModel>();


		public void Add(ChipPin pin, LEDNO used, LayoutType type, IOPinManager manager)
		{
			var m = new MonoLedModel(pin);
			if (type == LayoutType.Left)
			{
				m.LED = new MonoLED_L()
				{
					Used = used,
					CanDetectPin = manager.GetPinAvailable(pin, LEDNO.Detect)
				};
				Left.Add(m);
			}
			else if (type == LayoutType.Right)
			{
				m.LED = new MonoLED_R()
				{
					Used = used,
					CanDetectPin = manager.GetPinAvailable(pin, LEDNO.Detect)
				};
				Right.Add(m);
			}
			m.LED.MouseDownEvent += LED_MouseDownEvent;
		}


		public Dictionary<ChipPin, LEDNO> Data
		{
			get
			{
				var dict = new Dictionary<ChipPin, LEDNO>();
				foreach (var item in Left)
				{
					dict[item.Pin] = item.LED.Used;
				}
				foreach (var item in Right)
				{
					dict[item.Pin] = item.LED.Used;
				}
				return dict;
			}
		}

		#region LedCount

		public int MaxLedCount
		{
			get => _MaxLedCount;
			set
			{
				if (_MaxLedCount != value)
				{
					_MaxLedCount = value;
					RaisePropertyChanged();
					// LedItems holds 1..n in order, so removing the value equal to Count drops the
					// last entry; shrinking from 4 to 2 removes 4, then 3.
					while (LedItems.Count > value)
					{
						LedItems.Remove(LedItems.Count);
					}
					while (LedItems.Count < value)
					{
						LedItems.Add(LedItems.Count + 1);
					}
				}
			}
		}

		public IList<int> LedItems { get; } = new List<int>();

		public int LedCount
		{
			get => _LedCount;
			set
			{
				if (value > MaxLedCount)
				{
					value = MaxLedCount;
				}
				if (_LedCount != value)
				{
					// ModifyLED must run before _LedCount changes, because it compares the old
					// count with the new one.
					ModifyLED(value);
					_LedCount = value;
					RaisePropertyChanged();
					ReorderCount = value;
				}
			}
		}

		private bool _LedCountEnable = true;
		public bool LedCountEnable
		{
			get => _LedCountEnable;
			set
			{
				if (_LedCountEnable != value)
				{
					_LedCountEnable = value;
					RaisePropertyChanged();
				}
			}
		}

		void ModifyLED(int value)
		{
			// Shrinking clears each LED whose Used value, compared as its underlying enum number,
			// exceeds the new count.
			if (LedCount > value)
			{
				foreach (var led in Left)
				{
					if (led.LED.Used > (LEDNO)value)
					{
						led.LED.Used = LEDNO.None;
					}
				}
				foreach (var led in Right)
				{
					if (led.LED.Used > (LEDNO)value)
					{
						led.LED.Used = LEDNO.None;
					}
				}
			}
			if (LedCount < value)
			{
				// Growing gives the numbers after the old count to unassigned LEDs, Left column
				// first: going from 3 to 5 gives the first two None entries (LEDNO)4 and (LEDNO)5,
				// then stops.
				int index = LedCount + 1;
				foreach (var led in Left)
				{
					if (led.LED.Used == LEDNO.None)
					{
						led.LED.Used = (LEDNO)index;
						index++;
						if (index > value)
						{
							return;
						}
					}
				}
				foreach (var led in Right)
				{
					if (led.LED.Used == LEDNO.None)
					{
						led.LED.Used = (LEDNO)index;
						index++;
						if (index > value)
						{
							return;
						}
					}
				}
			}
		}

		#endregion

		#region Reorder

		public int ReorderCount
		{
			get => _ReorderCount;
			set
			{
				if (_ReorderCount != value)
				{
					_ReorderCount = value;
					RaisePropertyChanged();
					RaisePropertyChanged(nameof(ReorderText));
				}
			}
		}

		public string ReorderText => $"Count : {ReorderCount}/{LedCount}";


		public ICommand ReorderCommand => _ReorderCommand
			?? (_ReorderCommand = new RelayCommand(Reorder));

		/// <summary>
		/// Clears all roles and locks LedCount so the user numbers the LEDs by clicking them in
		/// order.
		/// </summary>
		void Reorder()
		{
			Forward = 0;
			ReorderCount = 0;
			LedCountEnable = false;
			foreach (var led in Left)
			{
				led.LED.Used = LEDNO.None;
			}

			foreach (var led in Right)
			{
				led.LED.Used = LEDNO.None;
			}
		}


		void LED_MouseDownEvent(LEDViewModel m)
		{
			if (ReorderCount == LedCount || m.Used != LEDNO.None)
			{
				return;
			}

			// Forward counts every accepted click but ReorderCount skips the first, so LedCount +
			// 1 clicks are accepted before ReorderCount reaches LedCount.
			if (Forward != 0)
			{
				ReorderCount += 1;
			}
			m.Used = (LEDNO)Forward;
			Forward++;
			LedCountEnable = (ReorderCount == LedCount);
		}

		int Forward = 0;

		#endregion

		#region DefaultOrder

		public ICommand DefaultOrderCommand => _DefaultOrderCommand
			?? (_DefaultOrderCommand = new RelayCommand(DefaultOrder));

		/// <summary>
		/// Numbers models in Left-then-Right order from index 0 through LedCount, cast to LEDNO,
		/// sets the rest to None and marks the ordering complete.
		/// </summary>
		void DefaultOrder()
		{
			LedCountEnable = false;
			int index = 0;
			foreach (var l in Left)
			{
				DefaultOrder(l, ref index);
			}

			foreach (var l in Right)
			{
				DefaultOrder(l, ref index);
			}

			ReorderCount = LedCount;
			LedCountEnable = true;
		}

		void DefaultOrder(MonoLedModel m, ref int index)
		{
			if (index <= LedCount)
			{
				m.LED.Used = (LEDNO)index;
				index++;
			}
			else
			{
				m.LED.Used = LEDNO.None;
			}
		}

		#endregion

		#region OKCommand

		public ICommand OKCommand => _OKCommand
			?? (_OKCommand = new RelayCommand<Window>(OK, CanOK));

		bool CanOK(Window w)
		{
			return ReorderCount == LedCount;
		}

		void OK(Window w)
		{
			// Setting DialogResult on the window passed as the command parameter closes it and
			// reports acceptance.
			w.DialogResult = true;
		}
		#endregion


	}
}
