/*
 * Abstract base for console download runs. It holds the device, bin file and config handed in,
 * plus a language, and subclasses implement Execute.
 */
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
	internal abstract class AbsDeviceDownloadConsole
	{
		protected IWriter_Device CurrentDevice;

		protected absBinFile CurrentBinFile;

		protected WriterConfigData ConfigData;

		internal string Language { get; set; } = "en-US";

		protected AbsDeviceDownloadConsole(IWriter_Device device, absBinFile binFile, WriterConfigData configData)
		{
			CurrentDevice = device;
			CurrentBinFile = binFile;
			ConfigData = configData;
		}

		public abstract void Execute();
	}
}
