/*
 * Hosts the SPI flash write dialog, whose view model starts with the given file path and part
 * choices. Result reads the view model's result, which stays null until a write finishes.
 */
using System.Windows;

namespace Quaneno.USBClassLibrary.Dialog
{
	/// <summary>
	/// SpiFlashWriterWindow.xaml 的互動邏輯
	/// </summary>
	public partial class SpiFlashWriterWindow : Window
	{
		SpiPlayOptionWindowViewModel _vm;
		public SpiFlashWriterWindow(IDevice device, string path, bool writeProgramCode, bool writeXip, bool writeData)
		{
			this.InitializeComponent();
			_vm = new SpiPlayOptionWindowViewModel(device)
			{
				FilePath = path,
				Code = writeProgramCode,
				XIP = writeXip,
				Data = writeData
			};
			this.DataContext = _vm;
		}

		public IDeviceResult Result => this._vm.Result;
	}
}
