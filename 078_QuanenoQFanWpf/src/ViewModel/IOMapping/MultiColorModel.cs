/*
 * Holds one multi-color LED's red, green and blue roles and the pin chosen for each. Through
 * IDataErrorInfo it reports a pin as invalid when that pin repeats another pin of the same LED or
 * carries a flag set from outside. Any pin change clears that pin's flag and re-raises change
 * notices for all three pins, so every binding re-reads its error.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
	class MultiColorModel :  GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
	{
		public MultiColorModel(IEnumerable<ChipPin> pins, int index)
		{
			Pins = pins;
			Index = index;
			// Roles come from the names LED{index}_R, _G and _B; a name that does not parse leaves
			// that role at None.
			if (Enum.TryParse($"LED{index}_R", out LEDNO r))
			{
				R = r;
			}

			if (Enum.TryParse($"LED{index}_G", out LEDNO g))
			{
				G = g;
			}
			if (Enum.TryParse($"LED{index}_B", out LEDNO b))
			{
				B = b;
			}
		}

		public int Index { get; } = 1;

		public IEnumerable<ChipPin> Pins { get; }

		public LEDNO R { get; } = LEDNO.None;

		public LEDNO G { get; } = LEDNO.None;

		public LEDNO B { get; } = LEDNO.None;

		ChipPin _R, _G, _B;

		bool _Dulplicated_R, _Dulplicated_G, _Dulplicated_B;

		public ChipPin RPin
		{
			get => _R;
			set
			{
				if (_R != value)
				{
					_R = value;
					_Dulplicated_R = false;
					RaisePropertyChanged();
				}
			}
		}

		public ChipPin GPin
		{
			get => _G;
			set
			{
				if (_G != value)
				{
					_G = value;
					_Dulplicated_G = false;
					RaisePropertyChanged();
				}
			}
		}

		public ChipPin BPin
		{
			get => _B;
			set
			{
				if (_B != value)
				{
					_B = value;
					_Dulplicated_B = false;
					RaisePropertyChanged();
				}
			}
		}

		/// <summary>
		/// Calls with no argument inside this class bind to this method, so each pin setter
		/// refreshes the errors of all three pins.
		/// </summary>
		void RaisePropertyChanged()
		{
			RaisePropertyChanged(nameof(RPin));
			RaisePropertyChanged(nameof(GPin));
			RaisePropertyChanged(nameof(BPin));
		}

		public string this[string columnName]
		{
			get
			{
				switch (columnName)
				{
					case nameof(RPin):
						// An error shows when the outside flag for this pin is on, or when the pin
						// matches one of this LED's other two pins.
						if (Dulplicated_R || RPin.Equals(GPin) || RPin.Equals(BPin))
						{
							return MessageService.GetMessage(Id.Multi_Dulplicated);
						}
						break;
					case nameof(GPin):
						if (Dulplicated_G || GPin.Equals(RPin) || GPin.Equals(BPin))
						{
							return MessageService.GetMessage(Id.Multi_Dulplicated);
						}
						break;
					case nameof(BPin):
						if (Dulplicated_B || BPin.Equals(RPin) || BPin.Equals(GPin))
						{
							return MessageService.GetMessage(Id.Multi_Dulplicated);
						}
						break;
				}
				return string.Empty;
			}
		}


		public bool Conatain(ChipPin pin)
		{
			// Null never counts as contained, so callers may pass pins that are not yet assigned.
			return pin != null && (pin.Equals(RPin) || pin.Equals(GPin) || pin.Equals(BPin));
		}

		public bool Valid
		{
			get
			{
				// Valid requires all three pins to be set and pairwise different.
				if (RPin == null || GPin == null || BPin == null) return false;
				return !RPin.Equals(GPin) && !RPin.Equals(BPin) && !BPin.Equals(GPin);
			}
		}

		public bool Dulplicated_R
		{
			get { return _Dulplicated_R; }
			set
			{
				// Raising the pin's name rather than the flag's makes the binding re-query the
				// indexer for that pin.
				if (_Dulplicated_R != value)
				{
					_Dulplicated_R = value;
					RaisePropertyChanged(nameof(RPin));
				}
			}
		}

		public bool Dulplicated_G
		{
			get { return _Dulplicated_G; }
			set
			{
				if (_Dulplicated_G != value)
				{
					_Dulplicated_G = value;
					RaisePropertyChanged(nameof(GPin));
				}
			}
		}

		public bool Dulplicated_B
		{
			get { return _Dulplicated_B; }
			set
			{
				if (_Dulplicated_B != value)
				{
					_Dulplicated_B = value;
					RaisePropertyChanged(nameof(BPin));
				}
			}
		}

		public string Error => string.Empty;
	}
}
