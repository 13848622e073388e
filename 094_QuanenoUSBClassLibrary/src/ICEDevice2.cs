/*
 * Controls a USB in-circuit emulator. It can run, pause, reset and single-step the target, set
 * plain and conditional breakpoints, and read registers. It also downloads bin files to the
 * emulator or to an attached SPI flash, and updates the emulator firmware. Every device operation
 * first takes the kernel's download flag through SetFlag and releases it with
 * Cancel_Download_Flag, so calls from the UI, a download worker and the status poller take turns.
 * The command object starts as the NY5 variant, and each download replaces it through GetCommand
 * with one for the detected family, so later debug calls use the family of the last downloaded
 * chip. Conditional breakpoints are set by writing rule, compare and address values into fixed
 * register slots through WriteBus, and a static timer polls chip status while the target runs.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Quaneno.USBClassLibrary
{
	public class ICEDevice2 : absDeviceBase, IEmulator, IUpdateFirmware, IDownloadabledDevice, IEVDevice
	{
		/// <summary>
		/// Handed to the base constructor together with the auto-update choice.
		/// </summary>
		public static Guid CLASS_ID { get; } = new Guid(0x7A9AAA57, 0xC659, 0x48B5, 0xBE, 0x64, 0x0C, 0x07, 0xCE, 0xA0, 0x7A, 0x59);

		public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.NY_ICE2);

		/// <summary>
		/// Addresses of plain breakpoints that the device accepted; AddBreakPoint and
		/// RemoveBreakPoint change it only on success and keep it free of duplicates.
		/// </summary>
		public List<int> BreakPointList { get; } = new List<int>();

		/// <summary>
		/// Raw read-back from the last download's verify step; null before any read-back, and set
		/// to null again while a new one runs.
		/// </summary>
		private byte[] _readbackData;

		/// <summary>
		/// Base register slot of each memory conditional breakpoint, indexed by BreakPointNumber -
		/// 1; each breakpoint uses the base slot for its rule and the next four slots for compare
		/// data and address or page values.
		/// </summary>
		private readonly int[] _conditionalBreakPointAddress = { 232, 237, 242, 247 };
		/// <summary>
		/// Used instead of the table above for NY5 and IxbeZo; it has six entries, so
		/// BreakPointNumber can run from 1 to 6 there.
		/// </summary>
		private readonly int[] _conditionalBreakPointAddress5Plus = { 448, 453, 458, 464, 469, 474 };
		/// <summary>
		/// Register conditional breakpoints share one fixed block: the rule at 252, then compare
		/// data and two address values at 253 to 255.
		/// </summary>
		private const int RegisterBreakPointAddress = 252;
		private const int StopFlagOffset = 3;
		/// <summary>
		/// Keeps the low three bits of the stop-flag slot when it is cleared; for example a read
		/// value of 0x2D is written back as 5.
		/// </summary>
		private const int StopFlagMask = 7;

		public ICEDevice2(bool autoUpdatFirmware = true) : base(CLASS_ID, autoUpdatFirmware)
		{

		}

		/// <summary>
		/// Initialize runs before the base handler, so kernel, FirmwareVersion and com are already
		/// set when it runs.
		/// </summary>
		protected override void OnDeviceAdded(USBDeviceInfo obj)
		{
			Initialize(obj);
			base.OnDeviceAdded(obj);
		}

		protected override void OnDeviceRemoved(USBDeviceInfo obj)
		{
			// Re-initializes only while DeviceExist still reports a device; the condition monitor
			// is closed either way, so it stops polling.
			if (DeviceExist)
			{
				Initialize(obj);
			}

			CloseConditionMonitor();
			base.OnDeviceRemoved(obj);
		}

		/// <summary>
		/// Reuses an existing kernel by pointing it at the new device info, reads the firmware
		/// version, and creates the default NY5 command only on first use. The optional firmware
		/// update runs last because UpdateFirmware compares against the version just read.
		/// </summary>
		private void Initialize(USBDeviceInfo obj)
		{
			if (kernel == null)
			{
				kernel = new USBKernel(obj);
			}
			else
			{
				kernel.Info = obj;
			}
			FirmwareVersion = kernel.GetFirmwareVersion();
			if (com == null)
			{
				com = new SiliconICECommand_NY5(kernel);
			}

			if (AutoUpdateFirmware)
			{
				UpdateFirmware(true);
			}
		}

		private IICECommand com { get; set; }

		private USBKernel kernel { get; set; }

		/// <summary>
		/// Static, so one status poller is shared by every instance; Run replaces it only after
		/// CloseConditionMonitor has stopped the previous one.
		/// </summary>
		private static Timer monitor { get; set; }

		/// <summary>
		/// UpdateFirmware updates any firmware below this version; for example 281 is updated and
		/// 282 is not.
		/// </summary>
		public static int CURRENT_FIRMEARE { get { return 282; } }

		/// <summary>
		/// CheckCpldVersion skips the CPLD query entirely on firmware older than this.
		/// </summary>
		private static int MinCheckCpldFwVersion { get { return 269; } }

		/// <summary>
		/// CPLD versions 0x01 and 0x00 are the only two that CheckCpldVersion accepts.
		/// </summary>
		private static int CurrentCpldVersion { get { return 0x01; } }

		private static int CurrentNewCpldVersion { get { return 0x00; } }

		public override DeviceType Type
		{
			get
			{
				return DeviceType.NY_ICE2;
			}
		}

		public DeviceStatus CurrentStatus { get { return Status; } }

		public byte[] ReadbackData { get { return _readbackData; } }

		/// <summary>
		/// Stops status polling, then resets the chip. Status becomes Reset even when com.Reset
		/// fails, and only the returned code reports the failure. If the flag stays busy through
		/// SetFlag's retries, the method returns DEVICE_IS_BUSY without touching the device.
		/// </summary>
		public IDeviceResult Reset()
		{
			CloseConditionMonitor();

			if (!SetFlag())
				return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
			bool result = com.Reset();
			kernel.Cancel_Download_Flag();
			Thread.Sleep(150);

			Status = DeviceStatus.Reset;

			return CreateDeviceResult(result ? MessageCode.SUCCESS : MessageCode.RESET_FAIL, result);
		}

		public IDeviceResult Run()
		{
			CloseConditionMonitor();

			if (!SetFlag())
				return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
			var result = com.Run();
			kernel.Cancel_Download_Flag();

			// The poller starts only after a successful run, so it keeps Status in step with the
			// chip while the target executes; a failed run leaves Status at Ready and starts no
			// poller.
			if (result)
			{
				Status = DeviceStatus.Run;

				OpenConditionMonitor();

				return CreateDeviceResult(MessageCode.SUCCESS, result);
			}
			else
			{
				Status = DeviceStatus.Ready;

				return CreateDeviceResult(MessageCode.RUN_FAIL, result);
			}
		}

		public IDeviceResult Pause()
		{
			CloseConditionMonitor();

			// Already paused: reports success without a device call, so a repeated pause cannot
			// fail on a busy flag.
			if (Status == DeviceStatus.Pause)
				return CreateDeviceResult(MessageCode.SUCCESS, true);

			if (!SetFlag())
				return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
			var result = com.Pause();
			kernel.Cancel_Download_Flag();

			if (result)
			{
				Status = DeviceStatus.Pause;

				return CreateDeviceResult(MessageCode.SUCCESS, true);
			}
			else
			{
				Status = DeviceStatus.Ready;

				return CreateDeviceResult(MessageCode.PAUSE_FAIL, false);
			}
		}

		public bool AddBreakPoint(int address)
		{
			if (SetFlag())
			{
				var result = com.AddBreakPoint(address);

				if (result && !BreakPointList.Contains(address))
				{
					BreakPointList.Add(address);
				}

				kernel.Cancel_Download_Flag();
				return result;
			}
			return false;
		}

		/// <summary>
		/// An empty or null DisplayString selects a memory breakpoint from the numbered slot
		/// tables; any text selects the single register breakpoint block.
		/// </summary>
		public bool AddConditionalBreakPoint(ConditionalBreakPointParameter parameter)
		{
			if (string.IsNullOrEmpty(parameter.DisplayString))
			{
				return SetMemoryConditionalBp(parameter);
			}
			else
			{
				return SetRegisterConditionalBp(parameter);
			}
		}

		/// <summary>
		/// Clears a breakpoint by writing 0 to its base slot, the slot where SetRule wrote the rule
		/// value.
		/// </summary>
		public bool RemoveConditionalBreakPoint(ConditionalBreakPointParameter parameter)
		{
			// The stop flag sits StopFlagOffset slots past the breakpoint's base address; NY5 and
			// IxbeZo always use the 5Plus table, even for register breakpoints, so
			// BreakPointNumber must be 1 to 6 there and 1 to 4 otherwise or indexing throws.
			int address = string.IsNullOrEmpty(parameter.DisplayString)
				? _conditionalBreakPointAddress[parameter.BreakPointNumber - 1]
				: RegisterBreakPointAddress;

			if (parameter.FamilyId is ChipFamily.NY5 or ChipFamily.IxbeZo)
			{
				address = _conditionalBreakPointAddress5Plus[parameter.BreakPointNumber - 1];
			}

			return WriteBus(address, 0);
		}

		/// <summary>
		/// Reads all registers to find the current stop-flag value and writes back only its low
		/// three bits. For a register breakpoint on a family other than NY5 or IxbeZo, the slot is
		/// 252 + 3 = 255.
		/// </summary>
		public bool ClearConditionalBreakPointStopFlag(ConditionalBreakPointParameter parameter)
		{
			int address = string.IsNullOrEmpty(parameter.DisplayString)
				? _conditionalBreakPointAddress[parameter.BreakPointNumber - 1]
				: RegisterBreakPointAddress;

			if (parameter.FamilyId is ChipFamily.NY5 or ChipFamily.IxbeZo)
			{
				address = _conditionalBreakPointAddress5Plus[parameter.BreakPointNumber - 1];
			}

			address += StopFlagOffset;

			if (!SetFlag())
			{
				return false;
			}

			if (!com.ReadRegister(out int[] reg, out _))
			{
				kernel.Cancel_Download_Flag();
				return false;
			}

			// The flag is released before WriteBus because WriteBus takes it again itself.
			kernel.Cancel_Download_Flag();

			// If the register dump is too short to hold the slot, the method returns false rather
			// than index past its end.
			if (reg.Length <= address)
			{
				return false;
			}

			var data = reg[address] & StopFlagMask;

			return WriteBus(address, data);
		}

		/// <summary>
		/// Works like the overload above but on a register dump the caller already holds, so no
		/// register read is made and only the write goes to the device.
		/// </summary>
		public bool ClearConditionalBreakPointStopFlag(ConditionalBreakPointParameter parameter, int[] registers)
		{
			int address = string.IsNullOrEmpty(parameter.DisplayString)
				? _conditionalBreakPointAddress[parameter.BreakPointNumber - 1]
				: RegisterBreakPointAddress;

			if (parameter.FamilyId is ChipFamily.NY5 or ChipFamily.IxbeZo)
			{
				address = _conditionalBreakPointAddress5Plus[parameter.BreakPointNumber - 1];
			}

			address += StopFlagOffset;

			if (registers.Length <= address)
			{
				return false;
			}

			var data = registers[address] & StopFlagMask;

			return WriteBus(address, data);
		}

		/// <summary>
		/// Writes five consecutive slots starting at the breakpoint's base: the rule, the compare
		/// data (low nibble only), then three address or page values. Each write takes and releases
		/// the flag on its own, so a failure partway leaves the earlier slots written and returns
		/// false.
		/// </summary>
		private bool SetMemoryConditionalBp(ConditionalBreakPointParameter parameter)
		{
			int address = _conditionalBreakPointAddress[parameter.BreakPointNumber - 1];
			if (parameter.FamilyId is ChipFamily.NY5 or ChipFamily.IxbeZo)
			{
				address = _conditionalBreakPointAddress5Plus[parameter.BreakPointNumber - 1];
			}

			if (!SetRule(address, parameter))
			{
				return false;
			}

			//-- COMPARE_DATA
			if (!WriteBus(address + 1, parameter.CompareData & 0x0f))
			{
				return false;
			}

			// NY5 and IxbeZo split the address into 4, 2 and 3 bits across three slots. For
			// example, Address 0x1A5 gives low 0x5, mid 0x2 (bits 4 to 5) and high 0x6 (bits 6 to
			// 8). Other families send only 6 address bits plus a separate page value.
			if (parameter.FamilyId is ChipFamily.NY5 or ChipFamily.IxbeZo)
			{
				//-- BRK_ADDR0
				int newAddrLow = parameter.Address & 0x0f;
				if (!WriteBus(address + 2, newAddrLow))
				{
					return false;
				}

				//-- BRK_ADDR1
				int newAddrMid = (parameter.Address >> 4) & 0b0011;
				if (!WriteBus(address + 3, newAddrMid))
				{
					return false;
				}

				// -- BRK_ADDR2
				int newAddrHigh = (parameter.Address >> 6) & 0b0000_0111;
				if (!WriteBus(address + 4, newAddrHigh))
				{
					return false;
				}
			}
			else
			{
				//-- BRK_ADDR0
				int newAddrLow = parameter.Address & 0x0f;
				if (!WriteBus(address + 2, newAddrLow))
				{
					return false;
				}

				//-- BRK_ADDR1
				int newAddrHigh = parameter.Address >> 4 & 0b0011;
				if (!WriteBus(address + 3, newAddrHigh))
				{
					return false;
				}

				//-- BRK_PAGE
				if (!WriteBus(address + 4, parameter.Page))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Writes the fixed block 252 to 255. Unlike the memory case, compare data is not masked to
		/// four bits here, though WriteBus still keeps only its low byte. No page is written. For
		/// example, Address 0x1A5 gives 0x5 at 254 and 0x2 at 255.
		/// </summary>
		private bool SetRegisterConditionalBp(ConditionalBreakPointParameter parameter)
		{
			if (!SetRule(RegisterBreakPointAddress, parameter))
			{
				return false;
			}

			//-- COMPARE_DATA
			if (!WriteBus(253, parameter.CompareData))
			{
				return false;
			}

			//-- BRK_PGADDR0
			int addrLow = parameter.Address & 0x0f;
			if (!WriteBus(254, addrLow))
			{
				return false;
			}

			//-- BRK_PGADDR1
			int addrHigh = parameter.Address >> 4 & 0b0011;
			if (!WriteBus(255, addrHigh))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the rule value. Bit 0 is always set, bit 1 marks DataMemoryCmpBreak, and the
		/// access type sets bit 2 for write or bit 3 for any other access. A DataMemoryCmpBreak on
		/// write gives 0b0111 = 7; another type on read gives 0b1001 = 9.
		/// </summary>
		private bool SetRule(int address, ConditionalBreakPointParameter parameter)
		{
			int rule = 0b0000_0001;

			if (parameter.Type == ConditionalBreakPointType.DataMemoryCmpBreak)
			{
				rule |= 0b10;
			}

			rule |= parameter.AccessType == ConditionalBreakPointAccessType.Write ? 0b0100 : 0b1000;

			if (!WriteBus(address, rule))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Static, so register reads are serialized across all instances, not just this one.
		/// </summary>
		private static readonly object _getRegisterLock = new object();
		public bool GetRegister(out int[] reg, out int currentAddress)
		{
			lock (_getRegisterLock)
			{
				// The outputs are preset, so a busy flag still returns null registers and address
				// -1.
				reg = null;
				currentAddress = -1;

				if (SetFlag())
				{
					var isOk = com.ReadRegister(out reg, out currentAddress);
					kernel.Cancel_Download_Flag();
					return isOk;
				}
			}
			reg = null;
			currentAddress = -1;
			return false;
		}

		public bool RemoveBreakPoint(int address)
		{
			if (!SetFlag())
				return false;
			var result = com.RemoveBreakPoint(address);
			if (result)
			{
				if (BreakPointList.Contains(address))
				{
					BreakPointList.Remove(address);
				}
			}
			kernel.Cancel_Download_Flag();
			return result;
		}

		/// <summary>
		/// Status is set to Pause after every attempted step, whether or not StepInto succeeded.
		/// </summary>
		public bool SingleStep()
		{
			if (!SetFlag())
				return false;
			var result = com.StepInto();
			kernel.Cancel_Download_Flag();
			Status = DeviceStatus.Pause;
			return result;
		}

		public bool StepOver()
		{
			if (!SetFlag())
				return false;
			var result = com.StepOver(120);
			kernel.Cancel_Download_Flag();
			return result;
		}

		public bool StepOut()
		{
			return true;
		}

		/// <summary>
		/// Writes one register slot, taking and releasing the flag around the write. Only the low
		/// byte of data reaches the device because of the byte cast; for example 0x1FF is sent as
		/// 0xFF.
		/// </summary>
		public bool WriteBus(int address, int data)
		{
			if (!SetFlag())
				return false;
			switch (com)
			{
				
				default:
					var result = com.WriteRegister(address, (byte)data);
					kernel.Cancel_Download_Flag();
					return result;
			}
		}

		/// <summary>
		/// Only a SiliconICECommand is queried; any other command leaves version at 0xFF and still
		/// returns true, which CheckCpldVersion then reports as out of date.
		/// </summary>
		public bool GetCpldVersion(out byte version)
		{
			version = 0xFF;
			switch (com)
			{
				case SiliconICECommand command:
					if (!command.GetCpldVersion(out version))
						return false;
					break;
			}
			return true;
		}

		public Ev GetCOB()
		{
			return com.GetEv();
		}

		/// <summary>
		/// Runs the file download on a task while a modal DownloadWindow shows progress. The task
		/// starts only once the window's source is initialized, and ShowDialog blocks until the
		/// task's finally block closes the window, so result is final when it is returned. Any
		/// exception becomes DOWNLOAD_FAIL.
		/// </summary>
		public IDeviceResult Download(string path, object obj)
		{
			var source = new CancellationTokenSource();
			var dialog = new DownloadWindow(this, obj, true, source);
			IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);

			// The caller's culture is captured here and applied inside the task, so messages built
			// on the worker thread use the same language.
			var culture = Thread.CurrentThread.CurrentCulture;

			Task task = new(() =>
			{
				try
				{
					Thread.CurrentThread.CurrentCulture = culture;
					Thread.CurrentThread.CurrentUICulture = culture;
					// Progress events are raised on the worker thread and passed to the dialog
					// through its dispatcher.
					ProgressValueChanged += (e) =>
					{
						dialog.Dispatcher.Invoke(dialog.ChangedValue, e);
					};

					result = Download(path, source.Token);
				}
				catch
				{
					result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
				}
				finally
				{
					dialog.Dispatcher.Invoke(dialog.EnforceClose);
				}
			},
			source.Token);
			dialog.SourceInitialized += (object sender, EventArgs args) => { task.Start(); };
			dialog.ShowDialog();

			return result;
		}

		/// <summary>
		/// Each read queries the device through GetEvType, so it can return false just because the
		/// flag was busy.
		/// </summary>
		public bool HasEvChip
		{
			get
			{
				return GetEvType(out _).Success;
			}
		}

		public IDeviceResult GetEvType(out Ev ev)
		{
			if (!SetFlag())
			{
				ev = null;
				return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
			}
			ev = com.GetEv();
			kernel.Cancel_Download_Flag();

			// A null EV, or one whose Id is NONE, counts as no chip attached.
			if (ev != null && ev.Id != EvId.NONE)
				return CreateDeviceResult(MessageCode.SUCCESS, true);
			else
				return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
		}

		/// <summary>
		/// An unreadable file is turned into a result by BinFileFactory without touching the
		/// device; a readable one is downloaded with the token carried inside WriterConfigData.
		/// </summary>
		public IDeviceResult Download(string path, CancellationToken cancellationToken = default)
		{
			BinFileResult file = BinFileManager.Read(path);
			if (file.IsReadOk)
			{
				return Download(file.BinFile, new WriterConfigData(file.BinFile, cancellationToken));
			}
			return BinFileFactory.CreateDeviceResult(file, DeviceName);
		}

		/// <summary>
		/// Runs the whole download. It checks connection, cancellation and file, takes the flag,
		/// resets the chip, identifies the attached EV and builds the image buffer for it. It then
		/// either hands off to the SPI flash path or writes, reads back and verifies. Every failure
		/// sets Status back to Ready, and the finally block releases the flag taken before the try.
		/// </summary>
		public IDeviceResult Download(IBinFile binFile, ConfigData config)
		{
			CloseConditionMonitor();
			Status = DeviceStatus.Download;
			new USBProgressHandle(Handle, DownloadStatus.Download).ProgressChange(0);

			if (!DeviceExist)
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
			}

			if (config is ICancelConfigData iCancel && iCancel.Token.IsCancellationRequested)
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.CANCEL, false);
			}

			// A config without cancellation support gets CancellationToken.None, so that download
			// cannot be cancelled mid-transfer.
			CancellationToken token = config is ICancelConfigData cancelConfig ? cancelConfig.Token : CancellationToken.None;

			if (binFile == null)
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
			}

			// Checked before the flag is taken, so an early cancel returns without having to
			// release it.
			var result = Cancel(token);
			if (result != null)
			{
				return result;
			}

			if (!SetFlag())
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
			}

			try
			{
				if (!com.Reset())
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(MessageCode.RESET_FAIL, false);
				}

				var ev = com.GetEv();
				if (ev == null || ev.Id == EvId.NONE)
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(MessageCode.COB_NOT_FOUND_ICE, false);
				}

				var resultBuffer = BinFileFactory.GetBuffer(ev, binFile, config, out IBuffer buffer);
				if (!resultBuffer.Ok)
				{
					Status = DeviceStatus.Ready;
					return BinFileFactory.CreateDeviceResult(resultBuffer, DeviceName, ChipInformationService.EV_ICE_HardwareName(ev.Family));
				}
				// The command is replaced to match the detected EV family and stays in place after
				// the download, so later breakpoint and run calls use that family's command set.
				com = GetCommand(ev);

				if (buffer == null || buffer.Length < 1)
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
				}

				//Download
				result = Cancel(token);
				if (result != null)
				{
					return result;
				}

				// SPI images are accepted only by an SPI flash EV and only for Series1 chips; they
				// skip the size limit and the NY4 warning below.
				if (binFile.Chip.ChipFamily == ChipFamily.SPI_DEVICE)
				{
					if (ev.Id != EvId.SpiFlash || binFile.Chip.ChipSeries != ChipSeries.Series1)
					{
						Status = DeviceStatus.Ready;
						return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
					}

					var tmpBuffer2 = new byte[buffer.Length];
					for (int i = 0; i < buffer.Length; i++)
					{
						tmpBuffer2[i] = buffer[i];
					}

					return DownloadToSpiFlash(tmpBuffer2, token); ;
				}

				// An image larger than 4 * 1024 * 1024 = 4,194,304 bytes is refused.
				if (buffer.Length > 4 * 1024 * 1024)
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
				}

				if (binFile.Chip.ChipFamily == ChipFamily.NY4)
				{
					// When the NY4 image uses options the EV lacks, their names are joined with "
					// / " for the warning, for example "A / B". The download continues after the
					// box is closed.
					var evWarning = Bin.Utils.BinFileUtility.DownloadNY4EVWarning(binFile);
					if (evWarning.Item1)
					{
						string name = string.Empty;
						foreach (string key in evWarning.Item2.Keys)
						{
							name += string.IsNullOrEmpty(name) ? key : " / " + key;
						}

						MessageBox.Show(MessageFactory.GetMessage(MessageCode.EV_NOT_SUPPORT_NY4_NEW_OPTION, name, DeviceName),
                            DeviceName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					}
				}

				// A separate copy of the buffer is kept, so Verify compares the read-back against
				// exactly the bytes that were prepared.
				var tmpBuffer = new byte[buffer.Length];
				Buffer.BlockCopy(buffer.ToArray(), 0, tmpBuffer, 0, tmpBuffer.Length);

				// Write progress covers 1 to 50 and read-back covers 51 to 98; 100 is reported
				// only after Verify passes.
				var hp = new USBProgressHandle(new RangeProgressHandler(Handle, 1, 50), DownloadStatus.Download);
				var rw = com as SiliconICECommand;
				var data = rw?.ConvertToICData(tmpBuffer);

				if (rw != null && !com.Write(data, hp, token))
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(token.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.DOWNLOAD_FAIL, false);
				}

				hp = new USBProgressHandle(new RangeProgressHandler(Handle, 51, 98), DownloadStatus.Verify)
				{
					Max = 99
				};
				_readbackData = null;
				if (!com.Read(out _readbackData, hp, token))
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(token.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.READ_FAIL, false);
				}

				if (!com.Verify(tmpBuffer, _readbackData))
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);
				}

				Status = DeviceStatus.Ready;

				new USBProgressHandle(Handle, DownloadStatus.Verify).ProgressChange(100);

				return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
			}
			finally
			{
				kernel.Cancel_Download_Flag();
			}
		}

		private IDeviceResult Cancel(CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.CANCEL, false);
			}

			return null;
		}

		/// <summary>
		/// Identifies the flash from its ID and checks that the image fits. It then erases, writes
		/// and checksum-verifies from offset 0, reporting progress over 1 to 30, 31 to 60 and 61 to
		/// 99. Only the first data.Length bytes are erased.
		/// </summary>
		protected IDeviceResult DownloadToSpiFlash(byte[] data, CancellationToken cancellationToken)
		{
			IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
			new USBProgressHandle(Handle, DownloadStatus.SPI_Flash_Erase).ProgressChange(0);

			if (com is not SiliconICECommand rw)
			{
				Status = DeviceStatus.Ready;
				return result;
			}

			if (!rw.SpiGetId(out byte[] id))
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.FLASH_ERROR, false);
			}

			byte vendorId = id[0];
			// The first ID byte is the vendor and the next two form the device id; for example
			// bytes 0x12, 0x34, 0x56 give vendor 0x12 and device 0x3456.
			int deviceId = ((id[1] << 8) & 0xFF00) | (id[2] & 0xFF);

			var spiFlash = SPIFlashManager.GetSpiFlash(vendorId, deviceId);
			if (spiFlash != null && spiFlash.ROM != 0)
			{
				// The image must be strictly smaller than the ROM size, so an image exactly ROM
				// bytes long is refused. An unknown chip or a ROM size of zero ends in
				// FLASH_ERROR.
				if (data.Length >= spiFlash.ROM)
				{
					Status = DeviceStatus.Ready;
					return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
				}
			}
			else
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(MessageCode.FLASH_ERROR, false);
			}

			var hp = new USBProgressHandle(new RangeProgressHandler(Handle, 1, 30), DownloadStatus.SPI_Flash_Erase);
			if (!rw.SpiErase(0, data.Length, hp, cancellationToken))
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.SPI_FLASH_ERASE_ERROR, false);
			}

			hp = new USBProgressHandle(new RangeProgressHandler(Handle, 31, 60), DownloadStatus.Download_SPI_Flash);
			if (!rw.SpiWrite(0, data, hp, cancellationToken))
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.DOWNLOAD_FAIL, false);
			}

			hp = new USBProgressHandle(new RangeProgressHandler(Handle, 61, 99), DownloadStatus.SPI_Flash_Verify)
			{
				Max = 99
			};
			if (!rw.SpiVerifyWithChecksum(0, data, hp, cancellationToken))
			{
				Status = DeviceStatus.Ready;
				return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.SPI_FLASH_VERIFY_ERROR, false);
			}

			Status = DeviceStatus.Ready;
			new USBProgressHandle(Handle, DownloadStatus.SPI_Flash_Verify).ProgressChange(100);
			return CreateDeviceResult(MessageCode.SUCCESS, true);
		}

		/// <summary>
		/// Reads the whole image through com with no progress reporting and no cancellation.
		/// </summary>
		public bool ReadRomData(out byte[] data)
		{
			if (SetFlag())
			{
				var result = com.Read(out data, null, CancellationToken.None);
				kernel.Cancel_Download_Flag();
				return result;
			}
			data = null;
			return false;
		}

		/// <summary>
		/// On firmware 269 or newer the CPLD version must be 0x01 or 0x00; older firmware skips the
		/// query and always passes.
		/// </summary>
		public IDeviceResult CheckCpldVersion()
		{
			if (FirmwareVersion >= MinCheckCpldFwVersion)
			{
				if (!GetCpldVersion(out byte version))
				{
					return CreateDeviceResult(MessageCode.GET_CPLD_VERSION_FAIL, false);
				}

				if (version != CurrentCpldVersion && version != CurrentNewCpldVersion)
				{
					return CreateDeviceResult(MessageCode.CPLD_VERSION_OUT_OF_DATE, false);
				}
			}

			return CreateDeviceResult(MessageCode.SUCCESS, true);
		}

		/// <summary>
		/// A null EV or an unlisted family falls back to the NY5 command; NY5 itself maps to the
		/// IxbeZo command, which it shares with IxbeZo.
		/// </summary>
		private IICECommand GetCommand(Ev ev)
		{
			if (ev == null)
				return new SiliconICECommand_NY5(kernel);

			switch (ev.Family)
			{
				case ChipFamily.NY4:
					return new SiliconICECommand_NY4(kernel);
				case ChipFamily.NY5:
				case ChipFamily.IxbeZo:
					return new SiliconICECommand_IxbeZo(kernel);
				case ChipFamily.NY6:
					return new SiliconICECommand_NY6(kernel);
				case ChipFamily.VALRATRA:
					return new SiliconICECommand_VALRATRA(kernel);
				case ChipFamily.NY9T:
					return new SiliconICECommand_NY9T(kernel);
				default:
					return new SiliconICECommand_NY5(kernel);
			}
		}

		public bool ChangeDriver(String inf)
		{
			return kernel.ChangeDriver(inf);
		}

		/// <summary>
		/// Only the NY9T command can read sensor counts; with any other command, data stays null
		/// and the method returns false.
		/// </summary>
		public bool ReadSensorCount(out byte[] data, byte keyNumber)
		{
			data = null;

			if (com is SiliconICECommand_NY9T command)
			{
				return command.ReadSensorCount(out data, keyNumber);
			}

			return false;
		}

		/// <summary>
		/// Holds the device lock while updating. It returns false when the lock is held elsewhere
		/// or no update is needed. Firmware older than CURRENT_FIRMEARE is updated, and version
		/// 2307 is updated too even though it is larger.
		/// </summary>
		public bool UpdateFirmware(bool isShowUI = true)
		{
			var nyLock = new NYDevice_Lock(DeviceType.NY_ICE2, DeviceName);
			if (!nyLock.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success)
				return false;

			if (FirmwareVersion < CURRENT_FIRMEARE || FirmwareVersion == 2307)
			{
				var result = DownloadFirmware(Properties.Resources.ICEFirmwareII, isShowUI);
				nyLock.Release();
				return result;
			}
			nyLock.Release();
			return false;
		}

		/// <summary>
		/// Works like UpdateFirmware but flashes the bundled firmware without any version check.
		/// </summary>
		public bool ManualUpdateFirmware(bool isShowUI = true)
		{
			var nyLock = new NYDevice_Lock(DeviceType.NY_ICE2, DeviceName);
			if (!nyLock.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success)
				return false;
			var result = DownloadFirmware(Properties.Resources.ICEFirmwareII, isShowUI);
			nyLock.Release();
			return result;
		}

		/// <summary>
		/// Runs the firmware transfer on a background thread behind a modal UpgradeWindow. The
		/// thread starts when the window's source is initialized and closes the window from its
		/// finally block, so ShowDialog returns only after result is final.
		/// </summary>
		public bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
		{
			bool result = false;

			var upgrade = new UpgradeWindow(this, isShowUI);
			Thread thread = new(() =>
			{
				try
				{
					ProgressValueChanged += (e) => { Dispatcher.Invoke(upgrade.ChangedValue, e); };
					result = DownloadFirmware(firmware);
				}
				finally
				{
					upgrade.Success = result;
					Dispatcher.BeginInvoke(upgrade.Close);
				}
			})
			{
				IsBackground = true,
				CurrentCulture = Thread.CurrentThread.CurrentCulture,
				CurrentUICulture = Thread.CurrentThread.CurrentUICulture
			};

			upgrade.SourceInitialized += (object sender, EventArgs args) => { thread.Start(); };
			upgrade.ShowDialog();

			return result;
		}

		/// <summary>
		/// Takes the flag once, with no retry, and reports simulated progress while the blocking
		/// firmware transfer runs. Whether the transfer succeeds, fails or throws, the finally
		/// block stops the timer, releases the flag and re-reads FirmwareVersion from the device.
		/// </summary>
		public bool DownloadFirmware(byte[] firmware)
		{
			if (firmware == null || firmware.Length == 0)
				return false;

			if (!kernel.Setup_Download_Flag())
				return false;

			var hp = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);

			int timeout = 0;
			// Advances progress by one every 300 ms and stops at 99, so the bar reaches 99 after
			// about 30 seconds; only a successful transfer sets 100.
			System.Threading.Timer self = new(_ =>
			{
				int now = ++timeout;
				if (now < 100)
				{
					hp.ProgressChange(now);
				}
			}, null, 0, 300);

			try
			{
				if (com.DownloadFirmware(firmware, null))
				{
					hp.ProgressChange(timeout = 100);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				self.Change(Timeout.Infinite, 0);
				self.Dispose();

				kernel.Cancel_Download_Flag();
				FirmwareVersion = kernel.GetFirmwareVersion();
			}

			return false;
		}

		/// <summary>
		/// Polls chip status every 300 ms from the moment it is opened. A tick whose single flag
		/// attempt fails is skipped, so polling never waits on another operation.
		/// </summary>
		private void OpenConditionMonitor()
		{
			monitor = new Timer(_ =>
			{
				if (kernel.Setup_Download_Flag())
				{
					var result = com.GetICStatus(out DeviceStatus status);
					kernel.Cancel_Download_Flag();
					if (result)
					{
						Status = status;
					}
				}
			}, null, 0, 300);
		}

		private void CloseConditionMonitor()
		{
			if (monitor != null)
			{
				// Stops further ticks before disposing. Reset, Run, Pause and Download call this
				// first, so the poller cannot overwrite the Status they set.
				monitor.Change(-1, -1);
				monitor.Dispose();
				monitor = null;
			}
		}

		/// <summary>
		/// Tries to take the kernel's download flag up to 10 times, 9 ms apart, so a caller waits
		/// about 90 ms at most before getting false. Each true result must be matched by a call to
		/// kernel.Cancel_Download_Flag.
		/// </summary>
		private bool SetFlag()
		{
			int x = 0;
			while (x < 10)
			{
				if (kernel.Setup_Download_Flag())
				{
					return true;
				}
				x++;
				Thread.Sleep(9);
			}

			return false;
		}
	}

	/// <summary>
	/// Describes one conditional breakpoint. BreakPointNumber is a 1-based index into the slot
	/// tables, a null or empty DisplayString marks a memory breakpoint, and FamilyId chooses
	/// between the four-entry and six-entry tables.
	/// </summary>
	public class ConditionalBreakPointParameter
	{
		public ConditionalBreakPointParameter(
			int bpNumber,
			int address,
			int page,
			int passCount,
            ConditionalBreakPointType type,
            ConditionalBreakPointCmpType cmpType,
            ConditionalBreakPointAccessType accessType,
            ConditionalBreakPointRegType regType,
			int cmpData,
			string displayString,
            ChipFamily familyId)
		{
			BreakPointNumber = bpNumber;
			Address = address;
			Page = page;
			PassCount = passCount;
			// HitCount starts at -1 instead of taking a constructor argument.
			HitCount = -1;
			Type = type;
			CompareType = cmpType;
			AccessType = accessType;
			RegisterType = regType;
			CompareData = cmpData;
			DisplayString = displayString;
			FamilyId = familyId;
		}

		public int BreakPointNumber { get; set; }
		public int Address { get; set; }
		public int Page { get; set; }
		public int PassCount { get; set; }
        public ConditionalBreakPointType Type { get; set; }
        public ConditionalBreakPointCmpType CompareType { get; set; }
		public int HitCount { get; set; }
        public ConditionalBreakPointAccessType AccessType { get; set; }
        public ConditionalBreakPointRegType RegisterType { get; set; }
		public int CompareData { get; set; }
		public string DisplayString { get; set; }
		public ChipFamily FamilyId { get; set; }
	}
}
