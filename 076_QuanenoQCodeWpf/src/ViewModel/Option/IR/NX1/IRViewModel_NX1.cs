/*
 * Models the IR option dialog for the NX1 as one owner object and three parts it creates: a pin
 * model, a wakeup model and a circuit-diagram model. Each part keeps a reference to the owner. The
 * owner's Enabled and Mode setters push changes into Pins.SetPinEnable and then
 * Circuit.Set_Wakeup_RX; the null-conditional calls let those setters run while the parts are
 * still null. The constructor creates Pins, Wakeup and Circuit before it sets Enabled and Mode, so
 * the first push reaches all parts, including Owner.Wakeup, which SetPinEnable reads. The pin
 * model also swaps its RX candidate list when the wakeup kind changes, and validates that enabled
 * pins do not collide.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
namespace Quaneno.QCode.Wpf.ViewModel.Option.IR.NX1
{
	/// <summary>
	/// Supplies image paths for the circuit diagram, based on the RX wakeup state and the TX active
	/// level.
	/// </summary>
	class IrCircuitModel : GalaSoft.MvvmLight.ViewModelBase
	{
		public IrCircuitModel(IRViewModel_NX1 owner)
		{
			Owner = owner;
		}
		private IRViewModel_NX1 Owner { get; }
		public void Set_Wakeup_RX()
		{
			// Reads Pins.Enable_RX, so it must run after SetPinEnable; the owner's setters call
			// them in that order.
			Wakeup_RX = Owner.Enabled && Owner.Wakeup.Enable && Owner.Pins.Enable_RX;
		}

		private bool _TX_Low = true;

		/// <summary>
		/// Set by the owner's Active setter, which sets it true only when Active is 1.
		/// </summary>
		public bool TX_Low
		{
			get { return _TX_Low; }
			set
			{
				if (_TX_Low != value)
				{
					_TX_Low = value;
					RaisePropertyChanged("TX_Low");
					RaisePropertyChanged("TX");
				}
			}
		}
		private bool _Wakeup_RX;
		public bool Wakeup_RX
		{
			get { return _Wakeup_RX; }
			set
			{
				if (_Wakeup_RX != value)
				{
					_Wakeup_RX = value;
					RaisePropertyChanged("Wakeup_RX");
					RaisePropertyChanged("RX");
				}
			}
		}
		public string RX
		{
			get
			{
				if (Wakeup_RX)
				{
					return @"/Quaneno.QCode.Wpf;component/View/Option/IR/Resource/Wakeup_RX.png";
				}
				return @"/Quaneno.QCode.Wpf;component/View/Option/IR/Resource/RX.png";
			}
		}

		public string TX => TX_Low ? "/Quaneno.QCode.Wpf;component/View/Option/IR/Resource/TXLow.png" : "/Quaneno.QCode.Wpf;component/View/Option/IR/Resource/TXHigh.png";
	}
	/// <summary>
	/// Holds the chosen RX, TX and ground pins, their candidate lists and enable flags, and reports
	/// pin conflicts through IDataErrorInfo.
	/// </summary>
	class IrPinModel : GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
	{
		private bool _Enable_RX;
		private IoPin _rx;
		private bool _Enable_TX;
		private IoPin _tx;
		private bool _SW_Wakeup;
		private bool _HW_Wakeup;

		private bool _Enable_GND;
		private IoPin _GND = new IoPin(MicronPort.P0, 13);

		public IrPinModel(IRViewModel_NX1 owner)
		{
			Owner = owner;
		}

		/// <summary>
		/// A conflict always involves two pins, so a change to any pin raises all three and the
		/// indexer checks each one again.
		/// </summary>
		public void RaisePinsChanged()
		{
			RaisePropertyChanged("TX");
			RaisePropertyChanged("RX");
			RaisePropertyChanged("GND");
		}

		private IRViewModel_NX1 Owner { get; }

		/// <summary>
		/// Enable_RX follows owner Mode 1 or 2, and Enable_TX follows Mode 0 or 2. The ground pin
		/// is used only with RX and wakeup both on. Example: enabled with Mode 1 gives RX true, TX
		/// false, and GND equal to the wakeup flag.
		/// </summary>
		public void SetPinEnable()
		{
			Enable_RX = Owner.Enabled && Owner.RX;
			Enable_TX = Owner.Enabled && Owner.TX;
			Enable_GND = Enable_RX && Owner.Wakeup.Enable;

			RaisePinsChanged();
		}

		public bool Enable_RX
		{
			get { return _Enable_RX; }
			set
			{
				if (_Enable_RX != value)
				{
					_Enable_RX = value;
					RaisePropertyChanged("Enable_RX");
				}
			}
		}
		/// <summary>
		/// Hardware wakeup wins over software wakeup: if both flags were true, the HW_LPWR list is
		/// used.
		/// </summary>
		public IEnumerable<IoPin> RXPins => HW_Wakeup ? HW_LPWR_RX_Pins : (SW_Wakeup ? SW_LPWR_RX_Pins : Normal_RX_Pins);
		public IEnumerable<IoPin> Normal_RX_Pins { get; set; }
		public IEnumerable<IoPin> SW_LPWR_RX_Pins { get; set; }
		public IEnumerable<IoPin> HW_LPWR_RX_Pins { get; set; }

		public IoPin RX
		{
			get => _rx; set
			{
				if (_rx != value)
				{
					_rx = value;
					RaisePinsChanged();
				}
			}
		}

		public IoPin Wakeup { get; } = new IoPin(MicronPort.P0, 15);

		public bool Enable_TX
		{
			get { return _Enable_TX; }
			set
			{
				if (_Enable_TX != value)
				{
					_Enable_TX = value;
					RaisePropertyChanged("Enable_TX");
				}
			}
		}
		public IEnumerable<IoPin> TXPins { get; set; }

		public IoPin TX
		{
			get => _tx; set
			{
				if (_tx != value)
				{
					_tx = value;
					RaisePinsChanged();

				}
			}
		}

		/// <summary>
		/// Wakeup index 0 selects software wakeup and 1 selects hardware wakeup; with wakeup off,
		/// or another index, both flags become false.
		/// </summary>
		public void SetWakeup()
		{
			SW_Wakeup = Owner.Wakeup.Enable && Owner.Wakeup.SelectedIndex_Wakeup == 0;
			HW_Wakeup = Owner.Wakeup.Enable && Owner.Wakeup.SelectedIndex_Wakeup == 1;
		}

		public bool SW_Wakeup
		{
			get { return _SW_Wakeup; }
			set
			{
				if (_SW_Wakeup != value)
				{
					_SW_Wakeup = value;
					RaisePropertyChanged("SW_Wakeup");
					RaisePropertyChanged("RXPins");
					// Keeps RX if it is still among the new candidates, otherwise takes the first
					// candidate, or null if the list is empty. A null list skips this step,
					// because null == false is false.
					if (RXPins?.Contains(RX) == false)
						RX = RXPins.FirstOrDefault();
				}
			}
		}

		public bool HW_Wakeup
		{
			get { return _HW_Wakeup; }
			set
			{
				if (_HW_Wakeup != value)
				{
					_HW_Wakeup = value;
					RaisePropertyChanged("HW_Wakeup");
					RaisePropertyChanged("HW_Wakeup_Pins");
					RaisePropertyChanged("GND_Pins");
					RaisePropertyChanged("RXPins");
					RaisePropertyChanged("TX");
					// Turning hardware wake-up on always resets GND and RX to the first hardware
					// candidates; turning it off keeps GND, and keeps RX only if it is still in the
					// RX list.
					if (value)
					{
						// Turning hardware wakeup on always resets GND and RX to the first
						// hardware candidates.
						GND = HW_GDN_Pins?.FirstOrDefault();
						RX = HW_LPWR_RX_Pins?.FirstOrDefault();
					}
					else if (RXPins?.Contains(RX) == false)
						RX = RXPins.FirstOrDefault();
				}
			}
		}

		/// <summary>
		/// A null or empty HW_Pins gives false, because the lifted comparison null &gt; 0 is false.
		/// </summary>
		public bool HW_Wakeup_Pins => HW_Wakeup && (HW_Pins?.Count() > 0);
		public IEnumerable<IoPin> HW_Pins { get; set; }

		public IEnumerable<IoPin> HW_GDN_Pins { get; set; }
		/// <summary>
		/// With hardware wakeup off, ground candidates come from the normal RX list.
		/// </summary>
		public IEnumerable<IoPin> GND_Pins => HW_Wakeup ? HW_GDN_Pins : Normal_RX_Pins;

		public bool Enable_GND
		{
			get { return _Enable_GND; }
			set
			{
				if (_Enable_GND != value)
				{
					_Enable_GND = value;
					RaisePropertyChanged("Enable_GND");
				}
			}
		}

		public IoPin GND
		{
			get => _GND; set
			{
				if (_GND != value)
				{
					_GND = value;
					RaisePinsChanged();

				}
			}
		}

		#region IDataErrorInfo
		/// <summary>
		/// RX counts as unset when it is null or IoPin.GND; TX and GND count as unset when null or
		/// IoPin.NULL. After that, each enabled pin is checked against the other enabled pins. TX
		/// is also checked against the fixed Wakeup pin while hardware wakeup is on.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (columnName == "RX")
				{
					if (Enable_RX)
					{
						if (RX?.Equals(IoPin.GND) ?? true)
						{
							return MessageService.GetMessage(77, "RX Pin");
						}
						else if (Enable_TX && (RX.Equals(TX)))
						{
							return MessageService.GetMessage(76, RX);
						}
						else if (Enable_GND && (RX.Equals(GND)))
						{
							return MessageService.GetMessage(76, RX);
						}
					}
				}

				if (columnName == "TX")
				{
					if (Enable_TX)
					{

						if (TX?.Equals(IoPin.NULL) ?? true)
						{
							return MessageService.GetMessage(77, "TX Pin");
						}
						else if (Enable_RX && (TX.Equals(RX)))
						{
							return MessageService.GetMessage(76, TX);
						}
						else if (Enable_GND && (TX.Equals(GND)))
						{
							return MessageService.GetMessage(76, TX);
						}
						else if (HW_Wakeup && (TX.Equals(Wakeup)))
						{
							return MessageService.GetMessage(76, TX);
						}
					}
				}
				if (columnName == "GND")
				{
					if (Enable_GND)
					{
						if (GND?.Equals(IoPin.NULL) ?? true)
						{
							return MessageService.GetMessage(77, "RX Ground Pin");
						}
						else if ((Enable_RX && (GND.Equals(RX)))
								 || (Enable_TX && (GND.Equals(TX))))
						{
							return MessageService.GetMessage(76, GND);
						}
					}
				}
				return string.Empty;
			}
		}
		public string Error => string.Empty;
		#endregion
	}
	/// <summary>
	/// The owner whose Enabled and Mode drive the pin and circuit parts. It also keeps the CRC,
	/// carrier and active-level settings.
	/// </summary>
	class IRViewModel_NX1 : GalaSoft.MvvmLight.ViewModelBase
	{
		public IrWakeupViewModel Wakeup { get; }
		public IrPinModel Pins { get; }
		public IrCircuitModel Circuit { get; }
		public IRViewModel_NX1(bool tx, bool rx)
		{
			Pins = new IrPinModel(this);
			Wakeup = new IrWakeupViewModel(this);
			Circuit = new IrCircuitModel(this);
			Enabled = rx || tx;
			Mode = (rx && tx) ? 2 : rx ? 1 : 0;
		}

		private bool _enabled;
		public bool Enabled
		{
			get => _enabled; set
			{
				if (_enabled != value)
				{
					_enabled = value;
					RaisePropertyChanged("Enabled");
					Pins?.SetPinEnable();
					Circuit?.Set_Wakeup_RX();
				}
			}
		}
		private int _Mode;
		public int Mode
		{
			get => _Mode; set
			{
				if (_Mode != value)
				{
					_Mode = value;
					RaisePropertyChanged("Mode");
					Pins?.SetPinEnable();
					Circuit?.Set_Wakeup_RX();
				}
			}
		}
		/// <summary>
		/// Mode 0 is TX only, 1 is RX only, and 2 (or any other value) enables both.
		/// </summary>
		public bool RX => Mode != 0;
		public bool TX => Mode != 1;
		int _irBit = 4;
		public int IRBit {
			get => _irBit;
			set {
				if (_irBit != value) {
					_irBit = value;
					this.RaisePropertyChanged("IRBit");
					this.RaisePropertyChanged("CRC");
					this.RaisePropertyChanged("IRCRC_8BIT_Enabled");
				}
			}
		}
		public bool IRCRC_8BIT_Enabled => IRBit != 4;
		private int _cRC;
		/// <summary>
		/// Same rule as in IRViewModel: only 0, 2, 4 and 8 are accepted, and a stored 8 reads as 4
		/// while IRBit is 4.
		/// </summary>
		public int CRC {
			get {
				if (IRBit == 4 && _cRC == 8)
					return 4;
				return _cRC;
			}
			set {
				if (_cRC != value) {
					switch (value) {
						case 0:
						case 2:
						case 4:
						case 8:
							_cRC = value;
							RaisePropertyChanged("CRC");
							break;
					}
				}
			}
		}
		private int _Carrier = 1;
		public int Carrier {
			get => _Carrier;
			set {
				if (_Carrier != value) {
					_Carrier = value;
					RaisePropertyChanged("Carrier");
					RaisePropertyChanged("ImageVisible");
				}
			}
		}
		/// <summary>
		/// Carrier 1 is 38500 and 2 is 55500; any other value reads 0. Writing an unlisted
		/// frequency stores 0, which also makes ImageVisible false.
		/// </summary>
		public int IRCarrier {
			get {
				switch (this.Carrier) {
					case 1:
						return 38500;
					case 2:
						return 55500;
					default:
						return 0;
				}
			}
			set {
				this.Carrier = value == 55500 ? 2 : value == 38500 ? 1 : 0;
			}
		}
		private int _Active = 1;
		public int Active {
			get => _Active;
			set {
				if (_Active != value) {
					_Active = value;
					RaisePropertyChanged("Active");
					// Active 1 selects the TXLow circuit image; any other value selects TXHigh.
					Circuit.TX_Low = value == 1;
				}
			}
		}
		public string DisplayImage1 {
			get {
				if (Active != 2)
					return "/Quaneno.QCode.Wpf;component/Resource/Image/IR/TXHigh.png";
				return "/Quaneno.QCode.Wpf;component/Resource/Image/IR/TXLow.png";
			}
		}
		/// <summary>
		/// Here Active 1 means Active_High. Writing Active_Low stores 0, not 2, which still selects
		/// TXHigh for the circuit and TXHigh for DisplayImage1.
		/// </summary>
		public ShutDownLevelType IRActive {
			get {
				if (Active != 1)
					return Core.ShutDownLevelType.Active_Low;
				return Core.ShutDownLevelType.Active_High;
			}
			set {
				this.Active = value == Core.ShutDownLevelType.Active_High ? 1 : 0;
			}
		}
		public bool ImageVisible => Carrier != 0;
		ICommand _OKCommand;
		public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>((Window w) => { w.DialogResult = true; }));
	}
}
