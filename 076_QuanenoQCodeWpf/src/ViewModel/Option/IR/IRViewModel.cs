/*
 * Holds the state of the IR option dialog: on/off, a direction mode, the RX and TX pins, the bit
 * and CRC settings, the carrier and the active level. Initialize maps tx/rx flags to Mode 0 (TX
 * only), 1 (RX only) or 2 (both). Many properties are derived from Enabled, Mode and whether a TX
 * pin is set, so each setter raises change for every name that depends on it. SupportTx is true
 * only when TX is non-null, so TX must be assigned before Initialize, or Initialize forces RX-only
 * mode.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command;

namespace Quaneno.QCode.Wpf.ViewModel.Option.IR
{
	public class IRViewModel : GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
	{
		public IEnumerable<IoPin> RXPins { get; set; }
		private IoPin _rx;
		public IoPin RX {
			get => _rx;
			set {
				if (_rx != value) {
					_rx = value;
					RaisePropertyChanged("RX");
					RaisePropertyChanged("TX");
				}
			}
		}
		public IEnumerable<IoPin> TXPins { get; set; }
		private IoPin _tx;
		public IoPin TX {
			get => _tx;
			set {
				if (_tx != value) {
					_tx = value;
					RaisePropertyChanged("TX");
					RaisePropertyChanged("RX");
				}
			}
		}
		public bool SupportTx => TX != null;
		/// <summary>
		/// RX is in use in modes 1 and 2; TX is in use in modes 0 and 2, and only if a TX pin
		/// exists.
		/// </summary>
		public bool RXEnabled => Enabled && (Mode == 1 || Mode == 2);

		public bool TXEnabled => SupportTx && Enabled && (Mode == 0 || Mode == 2);
		/// <summary>
		/// The label of whichever side is available is drawn in blue: TX when a TX pin exists,
		/// otherwise RX.
		/// </summary>
		public Brush TX_Foreground => SupportTx ? Brushes.Blue : SystemColors.ControlTextBrush;

		public Brush RX_Foreground => SupportTx ? SystemColors.ControlTextBrush : Brushes.Blue;

		private bool _enabled;
		public bool Enabled
		{
			get => _enabled; set
			{
				if (_enabled != value)
				{
					_enabled = value;
					RaisePropertyChanged("Enabled");
					RaisePropertyChanged("TXEnabled");
					RaisePropertyChanged("RXEnabled");
					RaisePropertyChanged("SupportTx");
					RaisePropertyChanged("RX");
					RaisePropertyChanged("TX");
					RaisePropertyChanged("Carrier_Enabled");
				}
			}
		}
		private int _mode;
		public int Mode
		{
			get => _mode; set
			{
				if (_mode != value)
				{
					_mode = value;
					RaisePropertyChanged("Mode");
					RaisePropertyChanged("RXEnabled");
					RaisePropertyChanged("TXEnabled");
					RaisePropertyChanged("RX");
					RaisePropertyChanged("TX");
				}
			}
		}
		public void Initialize(bool tx, bool rx)
		{
			Enabled = rx || tx;
			// Example: tx=true and rx=false gives Enabled true and Mode 0; tx=rx=false gives
			// Enabled false and Mode 0.
			Mode = (rx && tx) ? 2 : rx ? 1 : 0;
			// With no TX pin, Mode is forced to 1 even when both flags are false, so the dialog
			// never offers a TX mode it cannot serve.
			if (!SupportTx)
			{
				if (Mode != 1)
					Mode = 1;
			}
		}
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
		private int _cRC;
		/// <summary>
		/// The setter ignores any value other than 0, 2, 4 or 8. The getter reports a stored 8 as 4
		/// while IRBit is 4, but keeps 8 stored: if IRBit is later changed to 8, CRC reads 8 again.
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
		public bool IRCRC_8BIT_Enabled => IRBit != 4;

		/// <summary>
		/// Carrier 2 reads as 55500 and any other value reads as 38500. Writing 55500 stores 2;
		/// writing any other number stores 1.
		/// </summary>
		public int CarrierFreq {
			get => Carrier == 2 ? 55500 : 38500;
			set => Carrier = value == 55500 ? 2 : 1;
		}
		public bool Carrier_Enabled => Enabled && SupportTx;
		private int _Carrier = 1;
		public int Carrier {
			get => _Carrier;
			set {
				if (_Carrier != value) {
					_Carrier = value;
					RaisePropertyChanged("Carrier");
				}
			}
		}
		private int _Active = 1;
		/// <summary>
		/// Active 2 maps to Active_High and the TXLow image; any other value maps to Active_Low and
		/// the TXHigh image.
		/// </summary>
		public int Active {
			get => _Active;
			set {
				if (_Active != value) {
					_Active = value;
					RaisePropertyChanged("Active");
					RaisePropertyChanged("DisplayImage1");
				}
			}
		}
		public string DisplayImage1 {
			get {
				if (Active != 2)
					return "/Quaneno.QCode.Wpf;component/View/Option/IR/Resource/TXHigh.png";
				return "/Quaneno.QCode.Wpf;component/View/Option/IR/Resource/TXLow.png";
			}
		}
		public ShutDownLevelType IRActive {
			get {
				if (Active != 2)
					return Core.ShutDownLevelType.Active_Low;
				return Core.ShutDownLevelType.Active_High;
			}
			set {
				Active = value == Core.ShutDownLevelType.Active_High ? 2 : 1;
			}
		}
		/// <summary>
		/// A CRC of 2, 4 or 8 is shown as that number; 0 is shown as "Disable".
		/// </summary>
		public string IRCRC {
			get {
				var value = this.CRC;
				switch (value) {
					case 2:
					case 4:
					case 8:
						value = this.CRC;
						return value.ToString();
					default:
						return "Disable";
				}
			}
		}
		#region IDataErrorInfo
		/// <summary>
		/// Reports errors only while IR is enabled. An RX error appears under Mode or RX for a
		/// missing RX pin, or when RX and TX are both in use on the same pin. The TX column reports
		/// only the shared-pin case.
		/// </summary>
		public string this[string columnName] {
			get {
				if (Enabled) {
					if (columnName == "Mode" || columnName == "RX") {
						if (this.RXEnabled && RX == null) {
							return MessageService.GetMessage(77, "RX");
						}
						else if (RXEnabled && this.TXEnabled && TX == RX) {
							return MessageService.GetMessage(76, this.RX);
						}
					}
					if (columnName == "TX") {
						if (this.RXEnabled && this.TXEnabled && TX == RX) {
							return MessageService.GetMessage(76, this.TX);
						}
					}
				}
				return string.Empty;
			}
		}
		public string Error => string.Empty;

		#endregion

		/// <summary>
		/// Has no CanExecute, so OK always closes the dialog with a true result.
		/// </summary>
		public ICommand OKCommand { get; } = new RelayCommand<Window>((Window w) => { w.DialogResult = true; });
	}
}
