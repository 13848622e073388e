/*
 * Drives a USB writer for one-time-programmable chips and its attached serial flash. Each public
 * entry point claims the device through the kernel's download flag, connects Command, does its
 * work, then disconnects and releases the flag in a finally block. The protected steps (blank
 * check, download, turn-on config, verify, protect, rolling code, SPI flash download) assume that
 * session is already open and return a result with a message code; subclasses order them in
 * Execute. Kernel and Command are built when the device arrives and are shared by all steps,
 * though Verify may replace Command. Config is stored in fixed 4096-byte serial-flash sectors and
 * read back by fixed byte offsets.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.USBClassLibrary
{
  // OTP writer 基底類別
  public abstract class absOTPWriterC : absDeviceBase, IFpgaDevice, IOTPDevice, IReadOtpDevice, IUpdateFirmware
  {
    public override string DeviceName { get; } = string.Empty;
    public override DeviceType Type { get; } = DeviceType.UNKNOWN;

    // 預設 2M
    public int SupportMaxSPIFlashSize { get; } = StringUtils.ParseInteger("2m", 1024);

    // 支援 License
    public bool SupportLicense { get; } = true;

    protected absOTPWriterC(Guid classID, bool updateFirmware) : base(classID, updateFirmware)
    {
    }

    protected override void OnDeviceAdded(USBDeviceInfo obj)
    {
      // Initialize runs before the base handler, so Kernel, FirmwareVersion and Command are
      // already set when the base class reacts to the arrival.
      Initialize(obj);

      base.OnDeviceAdded(obj);
    }

    protected override void OnDeviceRemoved(USBDeviceInfo obj)
    {
      if (DeviceExist)
      {
        // Initialize is only re-run while DeviceExist still holds at this point; the base removal
        // handling and Dispose run in either case.
        Initialize(obj);
      }

      base.OnDeviceRemoved(obj);

      // Dispose runs after the base handler, so base removal logic can still use this instance's
      // state.
      Dispose();
    }

    /// <summary>
    /// Reuses one Kernel across reconnects and only refreshes its Info. Command is created once,
    /// bound to that Kernel. Firmware is read before any auto update, so FirmwareVersion holds the
    /// version found on arrival.
    /// </summary>
    private void Initialize(USBDeviceInfo obj)
    {
      if (Kernel == null)
      {
        this.Kernel = new USBKernel(obj);
      }
      else
      {
        Kernel.Info = obj;
      }

      FirmwareVersion = Kernel.GetFirmwareVersion();

      if (this.Command == null)
      {
        this.Command = new CSIOTPCommand_VerC(Kernel);
      }

      if (base.AutoUpdateFirmware)
      {
        UpdateFirmware();
      }
    }

    /// <summary>
    /// Shared by every operation in this class. Verify can swap it for a chip-specific instance,
    /// and later calls on this object then use that instance.
    /// </summary>
    protected CSIOTPCommand_VerC Command { get; set; }

    internal USBKernel Kernel { get; private set; }

    /// <summary>
    /// Sector of the writer's serial flash that holds the compatible-chip list built by
    /// GenerralExtraConfig. It is one WriterSpiSectorLength below SoftwareDataStorageAddress, so
    /// the two sectors are adjacent.
    /// </summary>
    private static int WriterExtraConfigAddress => 0x04_4000;

    /// <summary>
    /// Erase size used for every config sector here. Writers check their payload against it before
    /// erasing.
    /// </summary>
    private static int WriterSpiSectorLength => 4096;

    /// <summary>
    /// Sector that holds the writing-times record written by WriteWritingTimesInfo and read back by
    /// ReadWritingTimesId.
    /// </summary>
    private static int SoftwareDataStorageAddress => 0x045000;

    /// <summary>
    /// Sector that Download erases before new code goes to the chip.
    /// </summary>
    private static int WriterSpiConfigAddress => 0x070000;

    public bool ChangeDriver(string inf)
    {
      return Kernel.ChangeDriver(inf);
    }

    // 取得晶片資訊
    public IDeviceResult GetChip(out Otp otp)
    {
      otp = null;

      if (!DeviceExist)
      {
        return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
      }

      // The download flag acts as a busy lock on the device. If it is already taken, the call
      // reports busy rather than waiting.
      if (!Kernel.Setup_Download_Flag())
      {
        return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
      }

      try
      {
        if (!Command.Connect())
        {
          return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
        }

        // Passing (OtpId)(-1) asks GetOTP for whatever chip is attached. A returned Id of
        // (OtpId)(-1) means no chip was identified.
        otp = GetOTP((OtpId)(-1));

        if (otp == null || otp.Id == (OtpId)(-1))
        {
          return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
        }

        return CreateDeviceResult(MessageCode.SUCCESS, true);
      }
      finally
      {
        // Runs even when Connect failed, so the flag taken above is always released.
        this.Command.Disconnect();
        Kernel.Cancel_Download_Flag();
      }
    }

    public byte[] GetChipID()
    {
      if (!DeviceExist)
      {
        // Every failure path returns an empty array instead of null, so callers can test Length
        // alone.
        return new byte[0];
      }

      if (!Kernel.Setup_Download_Flag())
      {
        return new byte[0];
      }

      if (!Command.Connect())
      {
        return new byte[0];
      }
      try
      {
        return Command.GetChipID();
      }
      catch (Exception)
      {
        return new byte[0];
      }
      finally
      {
        this.Command.Disconnect();
        Kernel.Cancel_Download_Flag();
      }
    }

    /// <summary>
    /// Runs the blank check on the chip itself when the OTP supports it, and otherwise falls back
    /// to the firmware check. A timer feeds synthetic progress while the blocking call runs.
    /// </summary>
    protected IOTPDeviceResult Blanking(Otp otp, IProgressHandler handle)
    {
      if (otp.Id == (OtpId)(-1))
      {
        return CreateOtpDeviceResult(MessageCode.COB_NOT_FOUND_OTP, otp, false);
      }

      var progress = 0;
      // The thread-pool timer starts at once and ticks every 300 ms. Disposing it when the using
      // block ends stops the ticks before the final 100 is reported.
      using (var progressTimer = new System.Threading.Timer(TimerCallback, null, 0, 300))
      {
        IOTPDeviceResult result;

        if (otp.Supports(OtpFunction.InternalBlankCheckRead))
        {
          if (!Command.BlankCheck_Hardware(otp))
          {
            result = CreateOtpDeviceResult(MessageCode.OTP_BLANKING_FAIL, otp, false);
            return result;
          }
        }
        else
        {
          if (!Command.BlankCheck_Firmware(otp, true))
          {
            result = CreateOtpDeviceResult(MessageCode.OTP_BLANKING_FAIL, otp, false);
            return result;
          }
        }

        // Setting progress to 100 also stops any tick that is still running, because the callback
        // only reports values below 100.
        handle.ProgressChange(progress = 100);

        result = CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);

        return result;
      }

      // Local function
      void TimerCallback(object sender)
      {
        // Timer ticks can only report 1 through 99, so 100 comes only from the success path. That
        // takes about 30 seconds at 300 ms per tick.
        if (++progress < 100)
        {
          handle.ProgressChange(progress);
        }
      }
    }

    protected IOTPDeviceResult Download(Otp otp, IBuffer buffer, IProgressHandler handle)
    {
      if (buffer == null)
      {
        return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
      }

      // Copies the IBuffer element by element into a plain array, because Write and Verify take
      // byte[].
      byte[] packCodeBuffer = new byte[buffer.Length];
      for (int i = 0; i < buffer.Length; i++)
      {
        packCodeBuffer[i] = buffer[i];
      }

      // Both writer config sectors are cleared before the chip area is erased. A failed download
      // therefore leaves no config in those sectors from earlier runs.
      if(!Command.EraseSerialFlash(WriterExtraConfigAddress, WriterSpiSectorLength))
      {
        return CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
      }

      if(!Command.EraseSerialFlash(WriterSpiConfigAddress, WriterSpiSectorLength))
      {
        return CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
      }

      // Progress is split into three bands: 0–33 for erase, 34–66 for write, 67–100 for verify.
      // Each band is mapped by RangeProgressHandler onto the caller's handler.
      if (!Command.Erase(new RangeProgressHandler(handle, 0, 33)))
      {
        return CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
      }

      if (!Command.Write(otp.CommandId, packCodeBuffer, new RangeProgressHandler(handle, 34, 66)))
      {
        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
      }

      if (!Command.Verify(otp.CommandId, packCodeBuffer, new RangeProgressHandler(handle, 67, 100)))
      {
        return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
      }

      return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
    }

    /// <summary>
    /// Stores the download config for the chip. It then either writes the compatible-chip list to
    /// the extra sector or erases that sector when no list applies. Last, it stores the
    /// writing-times record. A null config always returns DOWNLOAD_FAIL.
    /// </summary>
    protected IOTPDeviceResult TurnOn(Otp otp, IBuffer buffer, WriterConfigData config, IBinFile binFile)
    {
      if (buffer == null)
      {
        return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
      }

      if (config != null)
      {
        OtpDownloadConfigData downloadConfigData = new OtpDownloadConfigData(otp, config);
        downloadConfigData.Buffer = buffer;
        downloadConfigData.BinFile = binFile;

        if (!Command.WriteConfigure(downloadConfigData))
        {
          return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
        }

        // If no compatible list applies, the extra sector is erased instead, so a list left by a
        // previous bin cannot stay in effect.
        if(GenerralExtraConfig(otp, binFile, config, out byte[] configBytes))
        {
          if(!this.WriteExtraConfigure(configBytes))
          {
            return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
          }
        }
        else
        {
          if (!Command.EraseSerialFlash(WriterExtraConfigAddress, WriterSpiSectorLength))
          {
            return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_ERASE_FAIL, otp, false);
          }
        }

        if(!this.WriteWritingTimesInfo(config.WritingTimesInfo))
        {
          return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
        }

        return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
      }

      return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
    }

    /// <summary>
    /// Builds the record 01 00 N, then four bytes per compatible chip: ChipId0 low, ChipId0 high,
    /// ChipId1 low, ChipId1 high. For two chips that is 3 + 2×4 = 11 bytes. Returns false when
    /// compatibility fails or the list is empty.
    /// </summary>
    private static bool GenerralExtraConfig(Otp otp , IBinFile binFile, WriterConfigData config, out byte[] configBytes)
    {
      configBytes = null;
      if (!OtpUtils.SupportOtpCompatible(otp, binFile, config, out var list).Ok || list.Count == 0)
      {
        return false;
      }

      var memoryStream = new MemoryStream();
      try
      {
        memoryStream.WriteByte(0x01);
        memoryStream.WriteByte(0x00);
        // The count is cast to one byte, so a list of 256 entries would be recorded as 0.
        byte CompatibleCount = (byte)list.Count;
        memoryStream.WriteByte(CompatibleCount);
        foreach (var item in list)
        {
          memoryStream.WriteByte((byte)(item.ChipId0 & 0xFF));
          memoryStream.WriteByte((byte)((item.ChipId0 >> 8) & 0xFF));
          memoryStream.WriteByte((byte)(item.ChipId1 & 0xFF));
          memoryStream.WriteByte((byte)((item.ChipId1 >> 8) & 0xFF));
        }
      }
      catch (Exception)
      {
        memoryStream.Close();
        return false;
      }
      finally
      {
        memoryStream.Close();
      }

      // MemoryStream.ToArray still returns the written bytes after the stream is closed, so
      // reading it here after the finally block works.
      configBytes = memoryStream.ToArray();

      return true;
    }

    /// <summary>
    /// Follows an erase, program, read back and compare sequence. The result is true only when the
    /// bytes read from flash equal what was written. Payloads longer than one sector are refused
    /// before anything is erased.
    /// </summary>
    private bool WriteExtraConfigure(byte[] configData)
    {
      if (configData.Length > WriterSpiSectorLength)
      {
        return false;
      }

      if (!Command.EraseSerialFlash(WriterExtraConfigAddress, WriterSpiSectorLength))
      {
        return false;
      }

      if (!Command.ProgramSerialFlash(configData, WriterExtraConfigAddress))
      {
        return false;
      }

      if (!Command.ReadSerialFlash(out byte[] readData, WriterExtraConfigAddress, configData.Length))
      {
        return false;
      }

      return configData.SequenceEqual(readData);
    }

    /// <summary>
    /// Verifies on the chip when it supports auto comparison, and otherwise in firmware. When
    /// withProgram is set, a failed verify first adds one back to the stored program count.
    /// Progress ticks every 100 ms.
    /// </summary>
    protected IOTPDeviceResult Verify(Otp otp, IBuffer buffer, IProgressHandler handle, bool withProgram)
    {
      if (buffer == null)
      {
        return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
      }

      var progress = 0;
      using (var progressTimer = new System.Threading.Timer(TimerCallback, null, 0, 100))
      {
        IOTPDeviceResult result;

        if (otp.Supports(OtpFunction.AutoComparison))
        {
          // Replaces the shared Command with one that ChipInformationService picks for this chip.
          // Every later use of Command on this instance gets the new object.
          Command = ChipInformationService.GetCommandVerC(otp, Kernel);
          if (!Command.Verify_Hardware(otp, buffer))
          {
            if (withProgram)
            {
              RestoreProgramTimes();
            }

            result = CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
            return result;
          }
        }
        else
        {
          if (!Command.Verify_Firmware(otp, buffer))
          {
            if (withProgram)
            {
              RestoreProgramTimes();
            }

            result = CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
            return result;
          }
        }

        handle.ProgressChange(progress = 100);

        result = CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);

        return result;
      }

      // Local function
      void TimerCallback(object sender)
      {
        if (++progress < 100)
        {
          handle.ProgressChange(progress);
        }
      }
    }

    /// <summary>
    /// Adds one to the writing count kept in config bytes 83–85 (low, middle, high) and writes the
    /// config back. It does this only when bit 0x02 of byte 22 enables count recording. For
    /// example, bytes 05 00 00 give 5, and 06 00 00 is written.
    /// </summary>
    private void RestoreProgramTimes()
    {
      if (!Command.ReadConfigBufferData(out byte[] configBuffer) || configBuffer == null || configBuffer.Length == 0)
      {
        return;
      }

      byte flag = configBuffer[22];
      if ((flag & 0x02) == 0)
      {
        // 不啟用燒錄次數記錄功能
        return;
      }

      byte low = configBuffer[83];
      byte middle = configBuffer[84];
      byte high = configBuffer[85];
      // The count is 24 bits, so 0xFFFFFF plus one is stored as 00 00 00.
      int count = low + (middle << 8) + (high << 16);

      // 加一
      count += 1;

      configBuffer[83] = (byte)(0xFF & count);
      configBuffer[84] = (byte)(0xFF & count >> 8);
      configBuffer[85] = (byte)(0xFF & count >> 16);

      // The return value of WriteConfigure is ignored, so this method never reports whether the
      // write-back worked.
      Command.WriteConfigure(configBuffer);
    }

    protected IOTPDeviceResult Protected(Otp otp, IProgressHandler handle)
    {
      // The protect command alone is not trusted. The chip is read again, and the step fails
      // unless it now reports IsProtected.
      if (!Command.Protected(otp) || !GetOTP((OtpId)(-1)).IsProtected)
      {
        return CreateOtpDeviceResult(MessageCode.OTP_PROTECTED_FAIL, otp, false);
      }

      handle.ProgressChange(100);

      return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
    }

    protected IOTPDeviceResult WriteRollingCode(Otp otp, WriterConfigData config)
    {
      // KW005 chips are rejected before any config is built.
      if (otp.Family == ChipFamily.KW005)
      {
        return CreateOtpDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otp, false);
      }

      if (config != null)
      {
        OtpDownloadConfigData downloadConfigData = new OtpDownloadConfigData(otp, config);

        if (!downloadConfigData.RollingCodeConfig.Enable)
        {
          return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
        }

        // Erases before writing the rolling code. If the erase fails, the result is DOWNLOAD_FAIL,
        // the same as a failed write.
        if (Command.Erase(new NullProgressHandler()))
        {
          if (Command.WriteRollingCode(downloadConfigData))
          {
            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
          }
        }
      }

      return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
    }

    protected IOTPDeviceResult ProgramRollingCode(Otp otp)
    {
      if (!Command.Program_RollingCode(otp))
      {
        return CreateOtpDeviceResult(MessageCode.OTP_PROGRAM_FAIL, otp, false);
      }

      return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
    }

    /// <summary>
    /// Counts how many of the ten listed action flags are set. For example, Download | Verify gives
    /// 2. Flags not in this list add nothing.
    /// </summary>
    protected int GetProgressCount(ActionType action)
    {
      int count = 0;

      if ((action & ActionType.Download) == ActionType.Download)
      {
        count++;
      }

      if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
      {
        count++;
      }

      if ((action & ActionType.Program) == ActionType.Program)
      {
        count++;
      }

      if ((action & ActionType.Protect) == ActionType.Protect)
      {
        count++;
      }

      if ((action & ActionType.Verify) == ActionType.Verify)
      {
        count++;
      }

      if ((action & ActionType.External_Download) == ActionType.External_Download)
      {
        count++;
      }

      if ((action & ActionType.External_BlankCheck) == ActionType.External_BlankCheck)
      {
        count++;
      }

      if ((action & ActionType.External_Erase) == ActionType.External_Erase)
      {
        count++;
      }

      if ((action & ActionType.External_Program) == ActionType.External_Program)
      {
        count++;
      }

      if ((action & ActionType.External_Verify) == ActionType.External_Verify)
      {
        count++;
      }

      return count;
    }

    /// <summary>
    /// 取得byte[]
    /// </summary>
    protected IOTPDeviceResult GetSpiBuffer(IBinFile binFile, Otp otp, WriterConfigData config, out IBuffer spiBuffer)
    {
      // DeviceProgramType.All builds the combined OTP-plus-SPI image. Any other type builds the
      // SPI image only.
      var result = config.DeviceAction.DeviceProgramType == DeviceProgramType.All ?
          GetPackBinBuffer(otp, binFile, config, out spiBuffer) : GetSPIBuffer(binFile, out spiBuffer);

      if (!result.Ok)
      {
        // Turns the bin-buffer error into a device result carrying this device's name and the
        // chip.
        return BinFileFactory.CreateOtpDeviceResult(result, DeviceName, otp);
      }

      return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
    }

    /// <summary>
    /// Checks, in order: the bin exists, the chip family supports SPI flash, and an image can be
    /// built. Only then does it program the image and afterwards its SPI config. The first failure
    /// is returned as is.
    /// </summary>
    protected IDeviceResult SpiFlashDownloadAction(IBinFile binFile, Otp otp, WriterConfigData config, IProgressHandler handle)
    {
      if (binFile == null)
      {
        return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
      }

      if (!ChipInformationService.SupportSPIFlash(binFile.Chip.ChipFamily))
      {
        return CreateOtpDeviceResult(MessageCode.NOT_SUPPORT_SPIFLASH, otp, false);
      }

      var result = GetSpiBuffer(binFile, otp, config, out var spiBuffer);
      if (!result.Success)
      {
        return result;
      }

      var downloadResult = DownloadSpiBin(spiBuffer, otp, handle);
      if (!downloadResult.Success)
      {
        return downloadResult;
      }

      if (!DownloadSpiConfig(otp, spiBuffer, binFile))
      {
        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
      }

      return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
    }

    /// <summary>
    /// 下載SPIFlash bin
    /// </summary>
    private IDeviceResult DownloadSpiBin(IBuffer spiBuffer, Otp otp, IProgressHandler handle)
    {
      // Only SPIProgramConfig images carry SpiDataLength. Any other IBuffer is reported as a bin
      // file error.
      var buffer = spiBuffer as SPIProgramConfig;
      if (buffer == null)
      {
        return CreateOtpDeviceResult(MessageCode.GET_BIN_FILE_ERROR, otp, false);
      }

      if (buffer.SpiDataLength >= SupportMaxSPIFlashSize)
      {
        return CreateOtpDeviceResult(MessageCode.SPIFLASH_OVER_SUPPORT_SIZE, otp, false);
      }

      if (!Command.Erase(new RangeProgressHandler(handle, 0, 33)))
      {
        return CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
      }

      // The whole image is sent, so for a combined image the OTP part, the padding and the SPI
      // part are written together.
      if (!Command.Write(otp.CommandId, buffer.ToArray(), new RangeProgressHandler(handle, 34, 66)))
      {
        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
      }

      if (!Command.Verify(otp.CommandId, buffer.ToArray(), new RangeProgressHandler(handle, 67, 100)))
      {
        return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
      }

      return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
    }

    // 下載SPIFlash config
    private bool DownloadSpiConfig(Otp otp, IBuffer spiBuffer, IBinFile binFile)
    {
      // The flash list comes from the bin and the chip, and is handed to the device together with
      // the offset and length stored in the image.
      List<ISPIFlash> spiFlashs = OtpUtils.GetQuanenoSpiFlash(binFile, otp);

      if (spiBuffer is SPIProgramConfig SpiData)
      {
        return Command.SPIProgramConfig(SpiData, spiFlashs);
      }

      return false;
    }

    protected bool HasSpiFlash()
    {
      byte[] data = Command.GetSPIFlashId();

      // A reply shorter than two bytes, or 0xFF in either of its first two bytes, counts as no
      // flash present.
      if (data.Length >= 2 && data[0] != 0xFF && data[1] != 0xFF)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// 呼叫編譯器API組成byte[]
    /// </summary>
    protected static BinBufferResult GetSPIBuffer(IBinFile binFile, out IBuffer buffer)
    {
      buffer = null;

      // 取Yoc的資料
      var result = binFile.GetRawData(RawDataType.SPI);
      // For families other than KW004, the SPI raw data is itself a packed bin file. It is parsed
      // again and its own SPI section is taken. KW004 uses the raw data directly.
      if (result.Ok && binFile.Chip.ChipFamily != ChipFamily.KW004)
      {
        using (Stream stream = new MemoryStream(result.Buffer.ToArray()))
        {
          var readResult = BinFileManager.Read(stream, true);
          if (readResult.IsReadOk == false)
          {
            return new BinBufferResult(BinBufferErrorCode.InvalidPackInformation, null);
          }

          result = readResult.BinFile.GetRawData(RawDataType.SPI);
        }
      }

      // When this result is not Ok, buffer stays null and the failed result is returned to the
      // caller.
      if (result.Ok)
      {
        // 4 bytes alignment
        int missingBytesToBeAligned = 0;
        if ((result.Buffer.Length % 4) != 0)
        {
          // Pads up to a multiple of 4 with zero bytes. A length of 10 leaves 10 % 4 = 2, so 2
          // bytes are added and the buffer holds 12.
          missingBytesToBeAligned = (int)(4 - (result.Buffer.Length % 4));
        }
        byte[] dataBuffer = new byte[result.Buffer.Length + missingBytesToBeAligned];
        Buffer.BlockCopy(result.Buffer.ToArray(), 0, dataBuffer, 0, (int)result.Buffer.Length);
        // The SPI data starts at offset 0, and its recorded length includes the alignment padding.
        buffer = new SPIProgramConfig(DeviceProgramType.ExternalMemory, 0, dataBuffer.Length, dataBuffer, Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(binFile));
      }

      return result;
    }

    /// <summary>
    /// 組成OTP + SPIFlash合併的byte[]
    /// </summary>
    private static BinBufferResult GetPackBinBuffer(Otp otp, IBinFile binFile, WriterConfigData config, out IBuffer buffer)
    {
      buffer = null;

      // 取OTP的資料
      var result = binFile.GetOtpBuffer(otp.Id, otp.Revision, config);
      if (!result.Ok)
      {
        return result;
      }

      // 取SPIFlash的資料
      var spiResult = GetSPIBuffer(binFile, out var spibuffer);
      if (!spiResult.Ok || spibuffer == null)
      {
        return spiResult;
      }

      // 組成 OTPBin + AOTFPadding + SPIBin
      int otpBufferLength = (int)result.Buffer.Length;
      // OTP頁長度+Padding需 與 256 對齊
      int paddingLength = 0;
      if ((otpBufferLength % 256) != 0)
      {
        // For 1000 OTP bytes, 1000 % 256 = 232, so 24 padding bytes are added and the SPI data
        // starts at offset 1024. A length already on a boundary gets no padding.
        paddingLength = 256 - (otpBufferLength % 256);
      }
      byte[] paddingBuffer = new byte[paddingLength];
      for (int i = 0; i < paddingLength; i++)
      {
        paddingBuffer[i] = 0xFF;
      }

      int allPageBin_and_AotfPadding = otpBufferLength + paddingLength;
      int spiBufferLength = (int)spibuffer.Length;
      byte[] bothBytes = new byte[allPageBin_and_AotfPadding + spiBufferLength];

      // 合成OTP Bin
      Buffer.BlockCopy(result.Buffer.ToArray(), 0, bothBytes, 0, otpBufferLength);

      // 合成AOTF padding
      Buffer.BlockCopy(paddingBuffer, 0, bothBytes, otpBufferLength, paddingLength);

      // 合成AOTF Bin
      Buffer.BlockCopy(spibuffer.ToArray(), 0, bothBytes, allPageBin_and_AotfPadding, spiBufferLength);
      buffer = new SPIProgramConfig(DeviceProgramType.All, allPageBin_and_AotfPadding, spiBufferLength, bothBytes, Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(binFile));

      return result;
    }

    protected bool EraseWritingTimesInfo()
    {
      return Command.EraseSerialFlash(SoftwareDataStorageAddress, WriterSpiSectorLength);
    }

    protected bool WriteWritingTimesInfo(IWritingTimes writingTimes)
    {
      // The record is serialized by WritingTimesInfo. It then follows the same erase, program,
      // read back and compare path as WriteExtraConfigure, but at SoftwareDataStorageAddress.
      if (!WritingTimesInfo.GenerateWritingTimesInfo(writingTimes, out byte[] configData))
      {
        return false;
      }

      if (configData.Length > WriterSpiSectorLength)
      {
        return false;
      }

      if (!Command.EraseSerialFlash(SoftwareDataStorageAddress, WriterSpiSectorLength))
      {
        return false;
      }

      if (!Command.ProgramSerialFlash(configData, SoftwareDataStorageAddress))
      {
        return false;
      }

      if (!Command.ReadSerialFlash(out byte[] readData, SoftwareDataStorageAddress, configData.Length))
      {
        return false;
      }

      return configData.SequenceEqual(readData);
    }

    protected IWritingTimes ReadWritingTimesId(int writingTimes)
    {
      // Reads the whole sector. If the read fails, an empty WritingTimesInfo is returned instead
      // of null.
      if (!Command.ReadSerialFlash(out var readData, SoftwareDataStorageAddress, WriterSpiSectorLength))
      {
        return new WritingTimesInfo();
      }
      // The count taken from the config buffer is passed in together with the raw sector, for
      // WritingTimesInfo to combine.
      return WritingTimesInfo.ReadWritingTimesIdInfo(writingTimes, readData);
    }

    public bool EraseWriterConfig()
    {
      if (!DeviceExist)
      {
        return false;
      }

      if (!Kernel.Setup_Download_Flag())
      {
        return false;
      }

      try
      {
        if (!Command.Connect())
        {
          return false;
        }

        return EraseConfig();
      }
      finally
      {
        this.Command.Disconnect();
        Kernel.Cancel_Download_Flag();
      }
    }

    protected bool EraseConfig()
    {
      //如果擦除內部config和外部flash中的config都成功，則返回true
      return Command.EraseConfigure() && EraseWritingTimesInfo();
    }

    /// <summary>
    /// 讀取燒錄器參數
    /// </summary>
    public IDeviceResult ReadOtpWriterConfig(out OtpWriterConfigData otpWriterConfigData)
    {
      // Starts from an empty object, so every failure path still returns a non-null config.
      otpWriterConfigData = new OtpWriterConfigData();

      if (!DeviceExist)
      {
        return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
      }

      if (!Kernel.Setup_Download_Flag())
      {
        return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
      }

      try
      {
        if (!Command.Connect())
        {
          return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
        }

        if (!Command.ReadConfigBufferData(out var configData) || configData == null)
        {
          return CreateDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, false);
        }

        bool hasContent = false;
        // A buffer made only of 0xFF bytes, as left by an erase, counts as holding no bin.
        foreach (var item in configData)
        {
          if (item != 0xFF)
          {
            hasContent = true;
          }
        }
        if (!hasContent)
        {
          return CreateDeviceResult(MessageCode.NO_BIN_DATA_IN_DEVICE, false);
        }
        
        byte[] idData = new byte[4];
        // Converting to ushort and block-copying back puts config bytes 0, 1, 6 and 7 into idData
        // in their original order.
        Buffer.BlockCopy(new ushort[] { BitConverter.ToUInt16(configData, 0), BitConverter.ToUInt16(configData, 6) }, 0, idData, 0, idData.Length);

        var otp = OtpUtils.CombineOtpId(idData, null);

        bool isSpiFlashMode = false;
        byte flashVersion = (byte)(configData[5] & 0xFF);
        // An unknown chip id with a version byte at offset 5 other than 0 or 0xFF is read as
        // SPI-flash-only mode. An unknown id without that byte means nothing usable is stored.
        if (flashVersion != 0xFF && flashVersion != 0 && otp.Id == (OtpId)(-1))
        {
          isSpiFlashMode = true;
        }
        else if(otp.Id == (OtpId)(-1))
        {
          return CreateDeviceResult(MessageCode.NO_BIN_DATA_IN_DEVICE, false);
        }

        // Bytes 8 and 11 must be zero and bytes 27 and 28 must be 0xFF. Anything else marks the
        // config as corrupt.
        if(configData[8] != 0 || configData[11] != 0)
        {
          return CreateDeviceResult(MessageCode.OTP_CONFIG_DATA_ABNORMAL, false);
        }

        if(configData[27] != 0xFF || configData[28] != 0xFF)
        {
          return CreateDeviceResult(MessageCode.OTP_CONFIG_DATA_ABNORMAL, false);
        }


        // CEP 設定
        var cep = ((configData[2] & 0xFF) + ((configData[3] & 0xFF) << 8) + (((configData[4] & 0x1f) << 16))); 
        var cepMargin_Enable = (configData[38] & 0x01) != 0;
        // The margin takes its third byte from offset 86, not from offset 41.
        var cepMargin = ((configData[39] & 0xFF) + ((configData[40] & 0xFF) << 8) + ((configData[86] & 0xFF) << 16));

        // 燒錄次數
        var writingtimes = ((configData[83] & 0xFF) + ((configData[84] & 0xFF) << 8) + ((configData[85] & 0xFF) << 16));

        // SPI Pack 設定
        var pack = ((configData[12] & 0xFF) + ((configData[13] & 0xFF) << 8));
        int aotfPad;
        // KW007 stores the padding length as three bytes starting at 19. Other families store two
        // bytes at 20 and 21.
        if (otp.Family == ChipFamily.KW007)
        {
          aotfPad = ((configData[19] & 0xFF) + ((configData[20] & 0xFF) << 8) + ((configData[21] & 0xFF) << 16));
        }
        else
        {
          aotfPad = ((configData[20] & 0xFF) + ((configData[21] & 0xFF) << 8));
        }

        // Rolling 設定
        var enableRolling = ((configData[22] & 0b0000_0001) == 0b0000_0001);
        var customRolling = ((configData[22] & 0b0000_0100) == 0b0000_0100);
        // The instruction is Read when bit 0 of byte 41 is clear and Write when it is set.
        var instructionType = ((configData[41] & 0b0000_0001) == 0b0000_0000);
        var userDataLength = configData[42] & 0xFF;
        
        List<int> userData = new List<int>();
        if (customRolling)
        {
          // Reads byte 42 as a count of 16-bit little-endian words starting at 43. A count of 3
          // reads bytes 43–48. A buffer too short for the count throws, and the catch reports
          // OTP_READ_CONFIG_FAIL.
          for (int i = 0, address = 43; i < userDataLength; ++i, address += 2)
          {
            int temp = ((configData[address] & 0xFF) + ((configData[address + 1] & 0xFF) << 8));
            userData.Add(temp);
          }
        }

        var addValue = configData[23] & 0xFF;

        ulong startValue = 0;
        // Start, current and end values are 64-bit little-endian fields at 59–66, 67–74 and 75–82.
        // The step is the single byte at 23.
        for (int i = 59, value = 0; i <= 66; i++, value++)
        {
          ulong temp = (ulong)(configData[i] & 0xFF) << (value * 8);
          startValue |= temp;
        }

        ulong insRaw = 0;
        for (int i = 67, value = 0; i <= 74; i++, value++)
        {
          ulong temp = (ulong)(configData[i] & 0xFF) << (value * 8);
          insRaw |= temp;
        }

        ulong endValue = 0;
        for (int i = 75, value = 0; i <= 82; i++, value++)
        {
          ulong temp = (ulong)(configData[i] & 0xFF) << (value * 8);
          endValue |= temp;
        }

        var configRollingCode = new ConfigRollingCode()
        {
          Enable = enableRolling,
          RollingCodeMode = customRolling ? RollingCodeMode.Customized : RollingCodeMode.Default,
          CustomRollingCodeSetting = { InstructionType = instructionType ? InstructionType.Read : InstructionType.Write, AddressData = userData },
          InsertValue = { StartValue = startValue, EndValue = endValue, CurrentValue = insRaw, StepValue = (ulong)addValue },
        };
        var writingTimesInfo = ReadWritingTimesId(writingtimes);
        // OTP燒錄器參數
        otpWriterConfigData = new OtpWriterConfigData(true, otp, cep, cepMargin, cepMargin_Enable, configRollingCode, writingTimesInfo, aotfPad, pack)
        {
          IsSpiFlashMode = isSpiFlashMode
        };

        return CreateDeviceResult(MessageCode.SUCCESS, true);
      }
      catch (Exception)
      {
        // Any exception, including an index past the end of a short config buffer, is reported as
        // a config read failure. The finally block still releases the device.
        return CreateDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, false);
      }
      finally
      {
        this.Command.Disconnect();
        Kernel.Cancel_Download_Flag();
      }
    }

    public abstract IDeviceResult ReadFpgaVersion(out int version);

    /// <summary>
    /// 執行Action
    /// </summary>
    public abstract IDeviceResult Execute(ActionType action, OtpId otpId, string path, System.Threading.CancellationToken cancellationToken = default);

    public abstract IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config, ChipRevision chipRevision = ChipRevision.Default);

    /// <summary>
    /// 更新Firmware
    /// </summary>
    public abstract bool UpdateFirmware(bool isShowUI = true);

    public abstract bool ManualUpdateFirmware(bool isShowUI = true);

    /// <summary>
    /// 取得緩衝區資料
    /// </summary>
    internal abstract IOTPDeviceResult GetBuffer(Otp otp, IBinFile binFile, WriterConfigData config, out IBuffer buffer, bool onlyOne = true);

    /// <summary>
    /// 取得OTP資料
    /// </summary>
    abstract internal Otp GetOTP(OtpId id = OtpId.UNKNOWN, bool onlyLinkBody = false);

    public abstract IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo);
    /// <summary>
    /// Explicit interface implementation, so it can only be called through IReadOtpDevice. It uses
    /// the same claim, connect and release pattern as the public readers, and only the count at
    /// bytes 83–85 is decoded.
    /// </summary>
    IDeviceResult IReadOtpDevice.ReadOtpWritingTimes(out IWritingTimes writingTimesInfo)
    {
      writingTimesInfo = null;

      if (!DeviceExist)
      {
        return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
      }

      if (!Kernel.Setup_Download_Flag())
      {
        return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
      }

      try
      {
        if (!Command.Connect())
        {
          return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
        }

        if (Command.ReadConfigBufferData(out var configData) && configData != null)
        {
          // 燒錄次數
          var writingtimes = ((configData[83] & 0xFF) + ((configData[84] & 0xFF) << 8) + ((configData[85] & 0xFF) << 16));
          writingTimesInfo = ReadWritingTimesId(writingtimes);
          return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        // A failed read, or a null buffer, gives OTP_READ_CONFIG_FAIL and leaves writingTimesInfo
        // null.
        return CreateDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, false);
      }
      catch (Exception)
      {
        return CreateDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, false);
      }
      finally
      {
        this.Command.Disconnect();
        Kernel.Cancel_Download_Flag();
      }
    }
    }
}
