/*
 * Holds the state of the I2C option dialog: on/off, master or slave mode, an optional address, and
 * the choice of data and clock pins from the I2C-capable pins supplied by an IoPinManager. The
 * constructor picks default pins in this order: pins already used as SyncClock or SyncData, then
 * the first port that has at least two I2C pins. The Data and Clock setters raise change for each
 * other, so the validation indexer checks both bindings again. OK is allowed when I2C is off, or
 * when both pins are set, are on the same port and are different.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command;

namespace Quaneno.QCode.Wpf.ViewModel.Option.I2C
{
	class I2CViewModel : GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
	{
		IoPin _Data = new IoPin(MicronPort.P0, 0);
		IoPin _Clock = new IoPin(MicronPort.P0, 1);
		private bool _enabled;
		private I2CMode _mode;
		private bool _EnableAddress;
		private int _Address;
		public int Max { get; set; } = 127;
		public I2CViewModel(IoPinManager manager, IoPin sda, IoPin scl)
		{
			_Data = sda;
			_Clock = scl;
			// Pins must be assigned before GetPinsFromPort runs, because that method filters Pins.
			Pins = manager.GetPinsByCapability(IOPinUsedType.I2C);
			var port_pins = GetPinsFromPort();
			var sync = manager.GetPins(IOPinUsedType.SyncClock);
			// Clock takes the first pin already used as SyncClock. If that pin, or the scl
			// argument, is not I2C-capable, it falls back to the first pin of the chosen port.
			if (sync.Count > 0)
				Clock = sync[0];
			if (!Pins.Contains(Clock))
				Clock = port_pins.FirstOrDefault();
			var sync2 = manager.GetPins(IOPinUsedType.SyncData);
			if (sync2.Count > 0)
				Data = sync2[0];
			if (!Pins.Contains(Data))
				Data = port_pins.FirstOrDefault((Pin) => !Clock.Equals(Pin));
		}

		/// <summary>
		/// Goes through the MicronPort values in enum order and returns the I2C pins of the first
		/// port that has two or more of them. For example, if P0 has one I2C pin and P1 has three,
		/// it returns P1's three pins; if no port qualifies, it returns all of Pins.
		/// </summary>
		private IEnumerable<IoPin> GetPinsFromPort()
		{
			foreach (MicronPort port in Enum.GetValues(typeof(MicronPort)))
			{
				var a = Pins.Where((f) => f.Port == port);
				if (a.Count() >= 2)
					return a;
			}
			return Pins;
		}

		public bool Enabled
		{
			get => _enabled; set
			{
				if (_enabled != value)
				{
					_enabled = value;
					RaisePropertyChanged("Enabled");
					// IsSlave depends on both Enabled and Mode, so both setters raise it.
					RaisePropertyChanged("IsSlave");
				}
			}
		}

		public I2CMode Mode
		{
			get => _mode; set
			{
				if (_mode != value)
				{
					_mode = value;
					RaisePropertyChanged("Mode");
					RaisePropertyChanged("IsSlave");
				}
			}
		}

		public bool IsSlave => Enabled && Mode == I2CMode.Slave;
		public bool EnableAddress
		{
			get => _EnableAddress; set
			{
				if (_EnableAddress != value)
				{
					_EnableAddress = value;
					RaisePropertyChanged("EnableAddress");
				}
			}
		}
		public int Address
		{
			get => _Address; set
			{
				if (_Address != value)
				{
					_Address = value;
					RaisePropertyChanged("Address");
				}
			}
		}
		public int Min { get; set; }

		public IoPin Data
		{
			get => _Data; set
			{
				if (_Data != value)
				{
					_Data = value;
					RaisePropertyChanged("Data");
					// The error text depends on both pins, so a change to either one must refresh
					// the binding of the other.
					RaisePropertyChanged("Clock");
				}
			}
		}

		public IoPin Clock
		{
			get => _Clock; set
			{
				if (_Clock != value)
				{
					_Clock = value;
					RaisePropertyChanged("Clock");
					RaisePropertyChanged("Data");
				}
			}
		}

		public IList<IoPin> Pins { get; }

		#region IDataErrorInfo
		public string Error => string.Empty;

		/// <summary>
		/// Validates only the Clock and Data columns. A port mismatch is reported before identical
		/// pins, so two pins on different ports always get the port message.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (columnName == "Clock" || columnName == "Data")
				{
					if (Clock.Port != Data.Port)
					{
						return MessageService.GetMessage(97);
					}
					else if (Clock.Equals(Data))
					{
						return MessageService.GetMessage(96);
					}
				}
				return string.Empty;
			}
		}
		#endregion

		ICommand _OKCommand;
		public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>((Window w) =>
													{
														w.DialogResult = true;
													}, CanOK));

		/// <summary>
		/// When I2C is off, any pin choice is accepted; otherwise the command repeats the indexer's
		/// checks and also rejects a missing pin.
		/// </summary>
		private bool CanOK(Window w)
		{
			if (!Enabled)
			{
				return true;
			}
			if (Clock == null || Data == null)
			{
				return false;
			}
			if (Clock.Port != Data.Port)
			{
				return false;
			}
			if (Clock.Equals(Data))
			{
				return false;
			}
			return true;
		}
	}
}
