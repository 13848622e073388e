/*
 * Edits the pins for a variable number of multi-color LEDs plus one detect pin. Create restores
 * each LED's mapped pins, fills gaps from the remaining pins and picks a detect pin; later, Count
 * adds or removes LEDs, giving new ones unused pins. Every pin change on an item or on Detect
 * reruns CheckDuplicted, which sets per-pin flags the items show as errors and a flag shown on
 * Detect. OK needs three distinct pins per LED and no flag set.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
	class MultiColorViewModel : ViewModelBase, IDataErrorInfo
	{
		public IList<int> LedItems { get; } = new List<int>();

		private int _Count = 1;

		public ObservableCollection<MultiColorModel> Items { get; } = new ObservableCollection<MultiColorModel>();

		/// <summary>
		/// Setting FreePins first builds LedItems, which the Count setter then clamps against; the
		/// items are added beforehand with no pins.
		/// </summary>
		public MultiColorViewModel(IEnumerable<ChipPin> freePins, int count)
		{
			FreePins = freePins;
			while (Items.Count < count)
			{
				Add();
			}
			Count = count;
		}

		public static MultiColorViewModel Create(DataItem data)
		{
			var vm = new MultiColorViewModel(data.PinManager.Pins, data.PicService.LedCount);
			var pins = data.PinManager.Pins;

			// The first pass restores pins already mapped to each role and takes them out of the
			// pool; the second pass fills the remaining gaps from the head of the pool.
			foreach (var item in vm.Items)
			{
				if (data.PinManager.GetPinByUsed(item.R, out ChipPin rPin))
				{
					pins.Remove(rPin);
					item.RPin = rPin;
				}

				if (data.PinManager.GetPinByUsed(item.G, out ChipPin gPin))
				{
					item.GPin = gPin;
					pins.Remove(gPin);
				}

				if (data.PinManager.GetPinByUsed(item.B, out ChipPin bPin))
				{
					item.BPin = bPin;
					pins.Remove(bPin);
				}
			}

			foreach (var item in vm.Items)
			{
				if (item.RPin == null)
				{
					item.RPin = pins.First();
					pins.Remove(item.RPin);
				}

				if (item.GPin == null)
				{
					item.GPin = pins.First();
					pins.Remove(item.GPin);
				}

				if (item.BPin == null)
				{
					item.BPin = pins.First();
					pins.Remove(item.BPin);
				}
			}

			// Detect keeps its mapped pin, otherwise it takes the first pin left once every LED is
			// filled.
			if (data.PinManager.GetPinByUsed(LEDNO.Detect, out ChipPin detectPin))
			{
				vm.Detect = detectPin;
			}
			else
			{
				vm.Detect = pins.First();
			}
			return vm;
		}


		public int Count
		{
			get => _Count;
			set
			{
				// Values that are not in LedItems fall back to its last, largest entry.
				if (!LedItems.Contains(value))
				{
					value = LedItems.Last();
				}
				if (_Count != value)
				{
					_Count = value;
					RaisePropertyChanged();
					while (Items.Count > value)
					{
						Items.RemoveAt(Items.Count - 1);
						CheckDuplicted();
					}
					while (Items.Count < value)
					{
						// A new LED takes the first three pins used neither by Detect nor by any
						// existing item.
						var pins = new List<ChipPin>();
						foreach (var p in FreePins)
						{
							if (Conatins(p))
							{
								continue;
							}
							if (pins.Count >= 3)
							{
								break;
							}
							pins.Add(p);
						}
						Add(pins[0], pins[1], pins[2]);
					}
				}
			}
		}

		bool Conatins(ChipPin pin)
		{
			if (Detect?.Equals(pin) ?? false)
			{
				return true;
			}
			foreach (var item in Items)
			{
				if (item.Conatain(pin))
				{
					return true;
				}
			}
			return false;
		}

		IEnumerable<ChipPin> _FreePins;

		public IEnumerable<ChipPin> FreePins
		{
			get => _FreePins;
			set
			{
				if (_FreePins != value)
				{
					_FreePins = value;
					// One pin is held back for detect and each LED needs three; with 10 pins, (10
					// - 1) / 3 = 3, so LedItems becomes 1, 2, 3.
					var allowCount = (_FreePins.Count() - 1) / 3;
					while (LedItems.Count > allowCount)
					{
						LedItems.Remove(LedItems.Count);
					}
					while (LedItems.Count < allowCount)
					{
						LedItems.Add(LedItems.Count + 1);
					}
					RaisePropertyChanged();
				}
			}
		}

		ChipPin _Detect;

		public ChipPin Detect
		{
			get => _Detect;
			set
			{
				if (_Detect != value)
				{
					_Detect = value;
					CheckDuplicted();
					RaisePropertyChanged();
				}
			}
		}

		public MultiColorModel Add(ChipPin r = null, ChipPin g = null, ChipPin b = null)
		{
			var m = new MultiColorModel(FreePins, Items.Count + 1);
			// The handler is attached before the pins are set, so each assignment already triggers
			// a duplicate check.
			m.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(MultiColorModel.RPin) ||
				e.PropertyName == nameof(MultiColorModel.GPin) ||
				e.PropertyName == nameof(MultiColorModel.BPin))
				{
					CheckDuplicted();
				}
			};
			m.RPin = r;
			m.GPin = g;
			m.BPin = b;
			Items.Add(m);
			return m;
		}


		void CheckDuplicted()
		{
			bool dup = false;
			foreach (var src in Items)
			{
				if (src.Valid)
				{
					// A pin is flagged when any other item also uses it or when it equals Detect;
					// items without three distinct pins are skipped and keep their old flags.
					bool dup_r = false, dup_g = false, dup_b = false;
					foreach (var taget in Items)
					{
						if (taget != src)
						{
							dup_r |= taget.Conatain(src.RPin);
							dup_g |= taget.Conatain(src.GPin);
							dup_b |= taget.Conatain(src.BPin);
						}
					}
					src.Dulplicated_B = dup_b || src.BPin.Equals(Detect);
					src.Dulplicated_G = dup_g || src.GPin.Equals(Detect);
					src.Dulplicated_R = dup_r || src.RPin.Equals(Detect);
					dup |= src.Conatain(Detect);
				}
			}
			Duplicted = dup;
		}

		public string Error => string.Empty;

		bool _Duplicted;

		public bool Duplicted
		{
			get => _Duplicted;
			set
			{
				if (_Duplicted != value)
				{
					_Duplicted = value;
					// Notifying Detect makes its binding re-read the indexer, which reports the
					// shared-pin error.
					RaisePropertyChanged(nameof(Detect));
				}
			}
		}

		public Dictionary<ChipPin, LEDNO> Data
		{
			get
			{
				// Detect is not included; only the three color roles of each item are mapped.
				var dict = new Dictionary<ChipPin, LEDNO>();
				foreach (var item in Items)
				{
					dict[item.RPin] = item.R;
					dict[item.GPin] = item.G;
					dict[item.BPin] = item.B;
				}
				return dict;
			}
		}

		public string this[string columnName]
		{
			get
			{
				if (columnName == nameof(Detect))
				{
					if (Duplicted)
					{
						return MessageService.GetMessage(Id.Multi_Dulplicated);
					}
				}
				return string.Empty;
			}
		}


		ICommand _OKCommand;

		public ICommand OKCommand => _OKCommand
			?? (_OKCommand = new RelayCommand<Window>(OK, CanOK));


		bool CanOK(Window w)
		{
			// Any invalid item or any flagged pin keeps OK disabled.
			foreach (var item in Items)
			{
				if (!item.Valid)
				{
					return false;
				}
				if (item.Dulplicated_B || item.Dulplicated_G || item.Dulplicated_R)
				{
					return false;
				}
			}

			return true;
		}

		void OK(Window w)
		{
			w.DialogResult = true;
		}
	}
}
