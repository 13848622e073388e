/*
 * Writes one data image to SPI flash through an IUpdateSPIFlash device. The whole buffer is placed
 * in one block at address 0, then the flash is obtained, erased, written and verified. Each stage
 * reports into its own share of the caller's progress range, and cancellation is checked between
 * stages. After verification it toggles quad mode, sets the output voltage and resets the device.
 * BinCompare verifies a buffer against the flash without erasing or writing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Progress;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
	/// <summary>
	/// 一般 Data 燒錄流程
	/// </summary>
	internal class Nnormal_Data_SPIFlash : IDownload_SPIFlash
	{
		protected IUpdateSPIFlash Device { get; }
		internal Nnormal_Data_SPIFlash(IUpdateSPIFlash device)
		{
			Device = device;
		}

		public IDeviceResult Download(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, SPIFlashActionType action, int commandId, ISPIFlash downloadSpiFlash, VoltageType voltageType, out ISPIFlash uploadSpiFlash, IProgressHandler handle, CancellationToken cancellationToken)
		{
			// Stays null unless GetSPIFlash assigns it.
			uploadSpiFlash = null;

			// A null or empty buffer fails with BIN_FILE_ERROR before any device command.
			if (buffer == null || buffer.Length < 1)
			{
				return CreateDeviceResult(MessageCode.BIN_FILE_ERROR);
			}

			// Erase uses dataInfos and write and verify use dataBuffers; both describe the same
			// single block of buffer.Length bytes at address 0x00.
			var dataBuffers = new DataBuffer[]
			{
				new DataBuffer(buffer.Length, 0x00)
			};

			var dataInfos = new DataInfomation[]
			{
				new DataInfomation((int)buffer.Length, 0x00)
			};

			//Fill DataBuffer
			{
				var downloadBuffer = buffer.ToArray();
				// The copy count is the DataBuffer's length, so the whole buffer goes into the
				// block.
				System.Buffer.BlockCopy(
					src: downloadBuffer, srcOffset: 0,
					dst: dataBuffers[0].Data, dstOffset: 0,
					count: dataBuffers[0].Data.Length);
			}

			/***************************************
			 * Step 1: 進行 SPIFLASH 燒錄
			 ***************************************/

			IDeviceResult result = Device.GetSPIFlash(chipFamily, buffer, bin, downloadSpiFlash, out uploadSpiFlash);
			if (result.Success == false)
			{
				return result;
			}

			if (cancellationToken.IsCancellationRequested)
			{
				return CreateDeviceResult(MessageCode.CANCEL);
			}

			/***************************************
			 * Step 2: Erase
			 ***************************************/
			var erasHandle = new USBProgressHandle(new RangeProgressHandler(handle, 0, 33), DownloadStatus.Erase);

			// Erase, write and verify report into 0–33, 34–66 and 67–99; 100 is reported only
			// after the final reset.
			if (!Device.Command.EraseFlash(commandId, dataInfos, erasHandle))
			{
				return CreateDeviceResult(MessageCode.ERASE_FAIL);
			}

			if (cancellationToken.IsCancellationRequested)
			{
				return CreateDeviceResult(MessageCode.CANCEL);
			}

			/***************************************
			* Step 3: 開始下載
			***************************************/
			var writeHandle = new USBProgressHandle(new RangeProgressHandler(handle, 34, 66), DownloadStatus.Download);
			// Write and verify receive default instead of cancellationToken, so cancellation is
			// only noticed between stages.
			if (!Device.Command.DownloadData(commandId, dataBuffers, writeHandle, default))
			{
				return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL);
			}

			if (cancellationToken.IsCancellationRequested)
			{
				return CreateDeviceResult(MessageCode.CANCEL);
			}

			/***************************************
			* Step 4: 開始驗證
			***************************************/
			var veirfyHandle = new USBProgressHandle(new RangeProgressHandler(handle, 67, 99), DownloadStatus.Verify)
			{
				Max = 99
			};
			// No cancellation check follows verification; once it passes, the remaining steps
			// always run.
			if (!Device.Command.VerifyData(commandId, dataBuffers, veirfyHandle, default))
			{
				return CreateDeviceResult(MessageCode.VERIFY_ERROR);
			}

			//QIO Uninstall
			{
				// Quad mode is switched off and then back on.
				Device.Command.QuadModeControl(false);
				Device.Command.QuadModeControl(true);
			}

			//設定輸出電壓
			if (!Device.Command.OutputVoltageControl(voltageType))
			{
				return CreateDeviceResult(MessageCode.SET_VOLTAGE_OUTPUT_FAIL);
			}

			if (!Device.Reset())
			{
				return CreateDeviceResult(MessageCode.RESET_FAIL);
			}

			new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);

			return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
		}

		public MessageCode BinCompare(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, int commandId)
		{
			// The SPI ID read only gates the comparison; a failed read gives SPIFLASH_ERROR.
			if (Device.GetSPIID(out byte[] id))
			{

				var veirfyHandle = new USBProgressHandle(Device.Handle, DownloadStatus.Verify);

				// Verifies with ev.CommandId and the whole buffer at address 0, reporting progress
				// on the device's own handle.
				if (Device.Command.VerifyData(ev.CommandId, new DataBuffer[] { new DataBuffer(buffer, 0x00) }, veirfyHandle, default))
				{
					return MessageCode.SUCCESS;
				}
				return MessageCode.VERIFY_ERROR;
			}
			return MessageCode.SPIFLASH_ERROR;
		}

		/// <summary>
		/// Every result carries the device's name; success defaults to false.
		/// </summary>
		private IDeviceResult CreateDeviceResult(MessageCode code, bool success = false)
		{
			return new DeviceResult(code, Device.DeviceName, success);
		}
	}
}
