/*
 * Holds the ISP option dialog: a mode chosen by index into ModeList, a baud rate kept as text, and
 * a flash size. ModeList must be set before Mode or SelectedIndex is used, because both index into
 * it. OK closes the dialog only when the baud text parses to a number from 9600 to 1000000;
 * otherwise it shows a message with those bounds.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command;

namespace Quaneno.QCode.Wpf.ViewModel.Option.ISP
{
	class ISPViewModel : GalaSoft.MvvmLight.ViewModelBase
	{
		public IList<ISPMode> ModeList { get; set; }


		public ISPMode Mode
		{
			// In the setter, IndexOf returns -1 for a mode that is not in the list; SelectedIndex
			// rejects it, so the selection stays unchanged.
			get => ModeList[this.SelectedIndex];
			set
			{
				this.SelectedIndex = ModeList.IndexOf(value);
			}
		}
		private int _SelectedIndex;

		public int SelectedIndex {
			get => this._SelectedIndex;
			set {
				if (this._SelectedIndex != value && value >= 0 && value < this.ModeList.Count) {
					this._SelectedIndex = value;
					this.RaisePropertyChanged("SelectedIndex");
					this.RaisePropertyChanged("BaudRateEnable");
				}
			}
		}
		/// <summary>
		/// The baud rate can be edited only when the second mode in ModeList is selected.
		/// </summary>
		public bool BaudRateEnable => this.SelectedIndex == 1;
		private string _BaudRate = "1000000";

		/// <summary>
		/// BaudRate is a string that is checked only in OK; this list only offers candidate values.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<int> BaudRateList { get; } = new System.Collections.ObjectModel.ObservableCollection<int> { 9600, 19200, 38400, 57600, 115200, 1000000 };

		public string BaudRate {
			get => this._BaudRate;
			set {
				if (this._BaudRate != value) {
					this._BaudRate = value;
					this.RaisePropertyChanged("BaudRate");

				}
			}
		}
		FlashSizeType _FlashSize;
		public IList<FlashSizeType> FlashSizeList { get; set; } = new List<FlashSizeType> { FlashSizeType.Mem4096MBytes, FlashSizeType.Mem2048MBytes, FlashSizeType.Mem1024MBytes, FlashSizeType.Mem512MBytes, FlashSizeType.Mem256MBytes, FlashSizeType.Mem128MBytes, FlashSizeType.Mem64MBytes, FlashSizeType.Mem32MBytes, FlashSizeType.Mem16MBytes, FlashSizeType.Auto };

		public FlashSizeType FlashSize {
			get => _FlashSize;
			set {
				if (_FlashSize != value) {
					_FlashSize = value;
					this.RaisePropertyChanged("FlashSize");

				}
			}
		}
		ICommand _OKCommand;
		public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK));

		private void OK(Window w)
		{
			// Example: "115200" closes the dialog; "4800" or "abc" shows the message and leaves it
			// open.
			if (int.TryParse(BaudRate, out int value) && value >= 9600 && value <= 1000000)
			{
				w.DialogResult = true;
			}
			else
				MessageService.Show(122, 9600, 1000000);
		}
	}


}
