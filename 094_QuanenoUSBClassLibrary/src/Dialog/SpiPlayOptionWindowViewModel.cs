/*
 * Drives the SPI flash write dialog: checkboxes choose which parts to write, and WriteCommand runs
 * the write on a background thread. Device progress events update the bound progress fields. The
 * outcome is kept in Result, and its messages are posted to Diaplay through the device's
 * dispatcher.
 */
using System;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Quaneno.USBClassLibrary.Dialog
{
	internal class SpiPlayOptionWindowViewModel : ViewModelBase
	{
		readonly IDevice _device;
		ICommand _writeCommand;
		int _progressValue;
		int _totalValue;
		bool _progressVisible;
		string _filePath = string.Empty;
		bool _code = true;
		bool _xip = true;
		bool _data = true;
		string _progressDisplay = "Status";
		string _diaplay = "Total";

		public SpiPlayOptionWindowViewModel(IDevice device)
		{
			_device = device;
			this._device.ProgressValueChanged += SPI_ProgressValueChanged;
		}
		/// <summary>
		/// Shows the raw status name, unlike the download window, which looks up a localized
		/// caption.
		/// </summary>
		void SPI_ProgressValueChanged(ProgressEventArgs e)
		{
			this.ProgressDisplay = e.Status.ToString();
			this.ProgressValue = e.StatusValue;
			this.TotalValue = e.TotalValue;
		}
		public string FilePath
		{
			get { return this._filePath; }
			set
			{
				if (this._filePath != value)
				{
					this._filePath = value; this.RaisePropertyChanged("FilePath");
				}
			}
		}
		public bool Code
		{
			get { return this._code; }
			set
			{
				if (this._code != value)
				{
					this._code = value; this.RaisePropertyChanged("Code");
				}
			}
		}
		public bool XIP
		{
			get { return this._xip; }
			set
			{
				if (this._xip != value)
				{
					this._xip = value; this.RaisePropertyChanged("XIP");
				}
			}
		}
		public bool Data
		{
			get { return this._data; }
			set
			{
				if (this._data != value)
				{
					this._data = value; this.RaisePropertyChanged("Data");
				}
			}
		}
		public ICommand WriteCommand
		{
			get { return this._writeCommand ?? (this._writeCommand = new RelayCommand(this.OnWrite)); }
		}

		void OnWrite()
		{
			// The flags combine by OR: XIP and Data each add All, and Code adds Download_Code.
			// With only Code checked the action is Download_Code, and with nothing checked it
			// stays None.
			SPIFlashActionType action = SPIFlashActionType.None;
			if (XIP) action |= SPIFlashActionType.All;
			if (Code) action |= SPIFlashActionType.Download_Code;
			if (Data) action |= SPIFlashActionType.All;
			// The caption is reset before each write so that a previous result message is
			// replaced.
			this.Diaplay = "Total";
			this.ProgressVisible = true;
			ThreadStart threadStart = new ThreadStart(() =>
			{
				try
				{
					// If the device does not implement ISPIFlashDevice, the cast gives null and
					// the call throws, which the catch turns into a DOWNLOAD_FAIL result.
					var device = _device as ISPIFlashDevice;
					this.Result = device.Execute(action, FilePath);
				}
				catch (Exception)
				{
					this.Result = new DeviceResult(MessageCode.DOWNLOAD_FAIL, this._device.DeviceName, false);
				}
				finally
				{
					(_device as absDeviceBase).Dispatcher.BeginInvoke(new Action<IDeviceResult>((r) =>
					{
						// This runs on the device's dispatcher, not the writer thread, and
						// receives Result as its argument.
						this.Diaplay = r.Messages;
					}), this.Result);
				}
			});
			// A background thread does not keep the process alive, and copying the caller's
			// cultures keeps any text built on it in the same language.
			new Thread(threadStart)
			{
				IsBackground = true,
				CurrentCulture = Thread.CurrentThread.CurrentCulture,
				CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
			}.Start();
		}

		public int ProgressValue
		{
			get { return this._progressValue; }
			set
			{
				if (this._progressValue != value)
				{
					this._progressValue = value;
					this.RaisePropertyChanged("ProgressValue");
				}
			}
		}

		public IDeviceResult Result { get; private set; }

		public int TotalValue
		{
			get { return this._totalValue; }
			set
			{
				if (this._totalValue != value)
				{
					this._totalValue = value;
					this.RaisePropertyChanged("TotalValue");
				}
			}
		}
		public bool ProgressVisible
		{
			get { return this._progressVisible; }
			set
			{
				if (this._progressVisible != value)
				{
					this._progressVisible = value;
					this.RaisePropertyChanged("ProgressVisible");
				}
			}
		}
		public string ProgressDisplay
		{
			get { return this._progressDisplay; }
			set
			{
				if (this._progressDisplay != value)
				{
					this._progressDisplay = value;
					this.RaisePropertyChanged("ProgressDisplay");
				}
			}
		}
		public string Diaplay
		{
			get { return this._diaplay; }
			set
			{
				if (this._diaplay != value)
				{
					this._diaplay = value;
					this.RaisePropertyChanged("Diaplay");
				}
			}
		}
	}
}
