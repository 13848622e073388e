/*
 * Sends fixed-format command packets to a USB device over bulk transfers and turns the replies
 * into results, covering firmware download, configuration, memory read-back and device switches.
 * The only state is the shared USBKernel, and each method writes its packet, then usually reads a
 * reply whose byte 0 is 0x80 on success for several commands. Large payloads are split: Write
 * sends a five-byte length header and then 4096-byte packets, while reads get a length header and
 * then blocks of up to 65536 bytes. Download settings go through GenerateConfigData into a
 * 116-byte packet, which WriteConfigure sends and then checks against a 95-byte read-back. The
 * firmware paths chain Write, VerifyFirmware and a reset packet, and each step must succeed before
 * the next one runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary.NYDevices.OTP.Command
{
    /// <summary>
    /// NS6/NS11/NY8系列的命令集，包括OTP和外挂FLASH的命令集
    /// </summary>
    internal class CSIOTPCommand_NY8
    {
        /// <summary>
        /// Chunk size Write uses after its header, so a 10000-byte payload goes out as 4096, 4096
        /// and 1808 bytes.
        /// </summary>
        private const int MAX_PACKET_SIZE_WRITE = 4096;

        /// <summary>
        /// Largest block taken by one bulk read in ReadFlashContent and DumpOtpContent. Their block
        /// counts use the same 65536 as a literal, so the two must change together.
        /// </summary>
        private const int MAX_PACKET_SIZE_READ = 65536;

        /// <summary>
        /// Base packet length that other commands are sized from: FT_MSG_SIZE - 2 for the five-byte
        /// headers, FT_MSG_SIZE + 2 for the switch commands and FT_MSG_SIZE + 9 for the
        /// sixteen-byte download-time-ID read.
        /// </summary>
        private const int FT_MSG_SIZE = 7;

        private const int MAX_WRITE_PKTS = 1;

        /// <summary>
        /// Length of the packet built by GenerateConfigData and of the erase packet in
        /// EraseConfigure.
        /// </summary>
        private const int WRITE_CONFIG_DATA_SIZE = 116;

        /// <summary>
        /// Length of the configuration read-back. ReadConfigure requests 0x5f, the same value,
        /// written as a literal.
        /// </summary>
        private const int READ_CONFIG_DATA_SIZE = 95;

        private const int BlankCheckSize = 1040;

        /// <summary>
        /// Serves as the 64-byte packet length in WriteDownloadTimeId and as the value of byte 1 in
        /// StartOperation's command.
        /// </summary>
        private const int ReadDataSize = 64;

        /// <summary>
        /// Passed as the timeout to every DeviceRead_BULK call here. Writes use a fixed 5000
        /// instead.
        /// </summary>
        private const int TimeOut = -1;

        /// <summary>
        /// Only state held by the class. Every command and reply goes through this kernel, and
        /// nothing here orders calls made from different threads.
        /// </summary>
        private readonly USBKernel kernel;

        internal CSIOTPCommand_NY8(USBKernel kernel)
        {
            this.kernel = kernel;
        }
      
        /// <summary>
        /// Sends a five-byte packet and reports only whether the write went through. No reply is
        /// read.
        /// </summary>
        internal bool Reset()
        {
            var resetCommand = new byte[FT_MSG_SIZE - 2] { 0x0e, 0xff, 0xff, 0xff, 0xff };
            var result = kernel.DeviceWrite_BULK(resetCommand, 5000);
            return result;
        }

        /// <summary>
        /// The write result is discarded and no reply is read. Disconnect2 differs from this method
        /// only in byte 1.
        /// </summary>
        internal void Disconnect()
        {
            var disconnectCommand = new byte[FT_MSG_SIZE] { 0x03, 0x18, 0xff, 0xff, 0xff, 0xff, 0xff };
            kernel.DeviceWrite_BULK(disconnectCommand, 5000);
        }

        internal void Disconnect2()
        {
            var disconnectCommand = new byte[FT_MSG_SIZE] { 0x03, 0x0e, 0xff, 0xff, 0xff, 0xff, 0xff };
            kernel.DeviceWrite_BULK(disconnectCommand, 5000);
        }

        /// <summary>
        /// Writes the firmware with command byte 0x01 and type 0x60, then reads it back through
        /// VerifyFirmware. Only if both steps pass does it send a reset packet and wait 3 s before
        /// reporting 100. A null or empty array, a failed write, a mismatch or a failed reset all
        /// return false without a retry. The write gets progress bounds 0–50 and verification gets
        /// 51–99.
        /// </summary>
        internal bool DownloadFirmware(byte[] firmware, int firmwareMaxSize, IProgressHandler handle)
        {
            var RESET_COMMAND = new byte[FT_MSG_SIZE - 2] { 0x03, 0x20, 0xff, 0xff, 0xff };
            if (firmware!= null && firmware.Length > 0)
            {
                var write = Write(0x01, firmware, 0x60, firmwareMaxSize, new RangeProgressHandler(handle, 0, 50));
                if (write && VerifyFirmware(firmware, new RangeProgressHandler(handle, 51, 99)))
                {
                    var result = kernel.DeviceWrite_BULK(RESET_COMMAND, 5000);
                    if (result)
                    {
                        // The caller gets control back only 3 s after the reset packet was
                        // accepted.
                        Thread.Sleep(3000);
                        handle.ProgressChange(100);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the DownloadFirmware flow, but with command byte 0x11, a different reset packet
        /// and no read-back verification. Success therefore means only that the packets and the
        /// reset were accepted by the transfer layer. The write gets progress bounds 0–80.
        /// </summary>
        internal bool RecoveryFirmware(byte[] firmware, int firmwareMaxSize, IProgressHandler handle)
        {
            var RESET_COMMAND = new byte[FT_MSG_SIZE - 2] { 0x03, 0x3F, 0xff, 0xff, 0xff };
            if (firmware != null && firmware.Length > 0)
            {
                if (Write(0x11, firmware, 0x60, firmwareMaxSize, new RangeProgressHandler(handle, 0, 80)))
                {
                    var result =
                        kernel.DeviceWrite_BULK(RESET_COMMAND, 5000);
                    if (result)
                    {
                        Thread.Sleep(3000);
                        handle.ProgressChange(100);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs three stages in order, and any failure returns false at once. Stage 1 writes
        /// updateCode1, sends the reset packet, waits 4 s and requires GetFirmwareVersion to return
        /// 0x9999. Stage 2 writes updateCode2 with type 91 instead of 0x60 and waits 1 s. Stage 3
        /// writes and verifies the firmware, then resets. Stages 1 and 2 are skipped when their
        /// array is null or empty. Stage 3 is not optional: empty firmware returns false even after
        /// the earlier stages succeeded.
        /// </summary>
        internal bool DownloadFirmwareWithUpdateCode(byte[] updateCode1, byte[] updateCode2, byte[] firmware, IProgressHandler handle, int firmwareMaxSize)
        {
            var RESET_COMMAND = new byte[FT_MSG_SIZE - 2] { 0x03, 0x20, 0xff, 0xff, 0xff };
            if (updateCode1 != null && updateCode1.Length > 0)
            {
                if (Write(0x01, updateCode1, 0x60, firmwareMaxSize, new RangeProgressHandler(handle, 0, 25)))
                {
                    var result =
                        kernel.DeviceWrite_BULK(RESET_COMMAND, 5000);
                    if (result)
                    {
                        Thread.Sleep(4000);
                        // This version check is the only confirmation that stage 1 took effect.
                        // Any other value stops the sequence before stage 2.
                        if (kernel.GetFirmwareVersion() != 0x9999)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            if (updateCode2 != null && updateCode2.Length > 0)
            {
                if (Write(0x01, updateCode2, 91, firmwareMaxSize, new RangeProgressHandler(handle, 26, 50)))
                {
                    Thread.Sleep(1000);
                }
                else
                {
                    return false;
                }
            }
            if (firmware != null && firmware.Length > 0)
            {
                // Verification here gets bounds 76–100. Unlike DownloadFirmware, no explicit 100
                // is reported after the reset.
                if (Write(0x01, firmware, 0x60, firmwareMaxSize, new RangeProgressHandler(handle, 51, 75)) && VerifyFirmware(firmware, new RangeProgressHandler(handle, 76, 100)))
                {
                    var result = kernel.DeviceWrite_BULK(RESET_COMMAND, 5000);
                    if (result)
                    {
                        Thread.Sleep(1000);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Waits 500 ms, then reads back exactly firmware.Length bytes through the same path as
        /// DumpFlashContent. The lengths are compared first, so the indexed byte-by-byte comparison
        /// never runs past either array. A device that reports fewer bytes fails verification, and
        /// 100 is reported only on a full match.
        /// </summary>
        private bool VerifyFirmware(byte[] firmware, IProgressHandler handle)
        {
            Thread.Sleep(500);
            byte[] readContent;
            if (ReadFlashContent(firmware.Length, out readContent, new RangeProgressHandler(handle, 0, 99)))
            {
                if (readContent.Length == firmware.Length && !readContent.Where((t, i) => t != firmware[i]).Any())
                {
                    handle.ProgressChange(100);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a five-byte request and reads a six-byte reply, drops reply byte 0 and returns
        /// bytes 1–5. If either transfer fails, a new zero-filled array is returned rather than
        /// null.
        /// </summary>
        internal byte[] GetChipID()
        {
            var COMMAND = new byte[FT_MSG_SIZE - 2] { 0x03, 0x10, 0xff, 0xff, 0xff };
            byte[] dcIdR;
            if (kernel.DeviceWrite_BULK(COMMAND, 5000) &&
                kernel.DeviceRead_BULK(1 + 5, out dcIdR, TimeOut, true, null))
            {
                var data = dcIdR;
                return new[] { data[1], data[2], data[3], data[4], data[5] };
            }
            return new byte[4];
        }

        /// <summary>
        /// Uses the same exchange and reply handling as GetChipID. Only bytes 2–3 of the request
        /// differ.
        /// </summary>
        internal byte[] GetChipIDWithVirtualID()
        {
            var COMMAND = new byte[FT_MSG_SIZE - 2] {  0x03, 0x10, 0x5a, 0x37, 0xff };
            byte[] dcIdR;
            if (kernel.DeviceWrite_BULK(COMMAND, 5000) &&
                kernel.DeviceRead_BULK(1 + 5, out dcIdR, TimeOut, true, null))
            {
                var data = dcIdR;
                return new[] { data[1], data[2], data[3], data[4], data[5] };
            }
            return new byte[4];
        }

        /// <summary>
        /// Sends a full-length packet with the 0x03 0x15 header that GenerateConfigData also uses,
        /// but with every later byte set to 0xFF. It succeeds only when the one-byte reply is 0x80.
        /// </summary>
        internal bool EraseConfigure()
        {
            var COMMAND = new byte[WRITE_CONFIG_DATA_SIZE];
            COMMAND[0] = 0x3;
            COMMAND[1] = 0x15;
            for (var i = 2; i < COMMAND.Length; i++)
                COMMAND[i] = 0xff;
            if(kernel.DeviceWrite_BULK(COMMAND, 5000) &&
                kernel.DeviceRead_BULK(1,out var returnData,TimeOut,true,null) &&
                returnData[0] == 0x80)
                return true;
            return false;
        }

        internal bool WriteConfigure(OtpDownloadConfigData config)
        {
            if (config == null)
                return false;
            var configData = GenerateConfigData(config);
            return WriteConfigure(configData);
        }

        /// <summary>
        /// With clearChecksum set, bytes 38, 39 and 0x56 are forced to 0xFF after generation. These
        /// are exactly the three bytes where GenerateConfigData stores the bin file checksum, so
        /// the device receives none.
        /// </summary>
        internal bool EEPROMModeWriteConfigure(OtpDownloadConfigData config, bool clearChecksum)
        {
            if (config == null)
                return false;
            var configData = GenerateConfigData(config);
            if (clearChecksum)
            {
                configData[38] = 0xFF;
                configData[39] = 0xFF;
                configData[0x56] = 0xFF;
            }
            return WriteConfigure(configData);
        }

        /// <summary>
        /// Sends the packet and requires a one-byte 0x80 acknowledgement, then reads the stored
        /// configuration back and compares it. Comparison starts at index 1 because byte 0 of the
        /// read-back is the 0x80 status, not the 0x03 header. Only as many bytes as the read-back
        /// holds are compared, so with 95 of 116 bytes, bytes 95–115 go unchecked. A packet shorter
        /// than the read-back fails without any comparison.
        /// </summary>
        internal bool WriteConfigure(byte[] configData)
        {
            byte[] returnData;

            if (!kernel.DeviceWrite_BULK(configData, 5000) || !kernel.DeviceRead_BULK(1, out returnData, TimeOut, true, null) || returnData[0] != 0x80)
                return false;

            byte[] readData;
            if (!ReadConfigBufferData(out readData) || configData.Length < readData.Length)
                return false;

            for (var ii = 1; ii < readData.Length; ii++)
            {
                if (configData[ii] != readData[ii])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fills a 116-byte packet field by field from the download settings. Bytes that are never
        /// set stay 0, and most multi-byte values are stored low byte first. config.Chip,
        /// OtpBuffer, DeviceAction, RollingCodeConfig and ConfigData are used without null checks,
        /// so they must be set. BinFile and the chip's OtpDownloadInformation may be null.
        /// </summary>
        internal static byte[] GenerateConfigData(OtpDownloadConfigData config)
        {
            var configData = new byte[WRITE_CONFIG_DATA_SIZE];
            var otpDownloadInformation = config.Chip.OtpDownloadInformation;
            var isOtpInformation = otpDownloadInformation != null;
            //Byte 0: Fix0x03 
            configData[0] = 0x03;
            //Byte 1: Fix 0x15 
            configData[1] = 0x15;
            //Byte 2: Chip ID low byte 
            configData[2] = (byte)(config.Chip.ChipId0 & 0xff);
            //Byte 3: Chip ID high byte 
            configData[3] = (byte)((config.Chip.ChipId0 >> 8) & 0xff);
            //Byte 4: Chip ID cheim low byte 
            configData[4] = (byte)(config.Chip.ChipId1 & 0xff);
            //Byte 5: Chip ID high byte 
            configData[5] = (byte)((config.Chip.ChipId1 >> 8) & 0xff);
            //Byte 6: Number of bytes download into OTP ROM for low byte adress 
            configData[6] = (byte)(config.OtpBufferLength & 0xff);
            //Byte 7: Number of bytes download into OTP ROM for high byte adress 
            configData[7] = (byte)((config.OtpBufferLength >> 8) & 0xff);
            //Byte 8: Load ILRC as system clock or not b7:b4 
            var configByte8 = config.OtpBuffer.GetTrimOption(TrimOptionItem.Ilrc);
            // The low nibble comes from TrimSetting and the high nibble from the ILRC trim option.
            // For example, TrimSetting 0x3 and option 1 give 0x13, and bits beyond each nibble are
            // dropped.
            configData[8] = (byte)(((config.TrimSetting & 0xf) | ((configByte8 << 4) & 0xf0)));
            //Byte9: Load ILRC calibratioon level (0~2): b3:b0 
            byte temp7;
            ulong ilrcTrimType;
            // ILRC_TRIM_TYPE defaults to 0 both when the chip has no download information and when
            // the option is absent.
            if (isOtpInformation)
            {
                if (otpDownloadInformation.TryGetOption<ulong>("ILRC_TRIM_TYPE", out ilrcTrimType))
                    temp7 = (byte)ilrcTrimType;
                else
                    temp7 = 0;
            }
            else
            {
                temp7 = 0;
            }

            // The high nibble is the ILRC trim type and the low nibble is TrimVdd.
            configData[9] = (byte)(((temp7 << 4) & 0xf0) | (config.TrimVdd & 0xf));
            // A missing IHRC trim frequency becomes 0 and still goes through CalcTrimCounter.
            var ihrcFrequency = config.OtpBuffer.GetTrimFrequency(TrimType.IHRC)?.Frequency ?? 0;
            //Byte 10: counter1 low byte 
            configData[10] = (byte)(OtpUtils.CalcTrimCounter(ihrcFrequency) & 0xff);
            //Byte 11: counter1 high byte 
            configData[11] = (byte)((OtpUtils.CalcTrimCounter(ihrcFrequency) >> 8) & 0xff);
            double ihrcTolerance = OtpUtils.GetTrimToleranceHighFrequency(config.OtpBuffer, config.Chip);
            // In verify-only IHRC trim verification, the user's tolerance replaces the chip
            // default. This applies only to the high-frequency bounds in bytes 12–15; the
            // low-frequency bounds in bytes 18–21 always use the default.
            if (config.DeviceAction.ChipAction.VerifyOnlyMode && config.DeviceAction.ChipAction.IhrcTrimVerify)
            {
                ihrcTolerance = config.ConfigData.CustomIhrcTrimTolerance;
            }
            //Byte 12: counter2 low byte 
            configData[12] = (byte)(OtpUtils.CalcTrimCounter(OtpUtils.GetTrimUpperBond(ihrcFrequency, ihrcTolerance)) & 0xff);
            //Byte 13: counter2 high byte 
            configData[13] = (byte)((OtpUtils.CalcTrimCounter(OtpUtils.GetTrimUpperBond(ihrcFrequency, ihrcTolerance)) >> 8) & 0xff);
            //Byte 14: counter3 low byte 
            configData[14] = (byte)(OtpUtils.CalcTrimCounter(OtpUtils.GetTrimLowerBond(ihrcFrequency, ihrcTolerance)) & 0xff);
            //Byte 15: counter3 high byte 
            configData[15] = (byte)((OtpUtils.CalcTrimCounter(OtpUtils.GetTrimLowerBond(ihrcFrequency, ihrcTolerance)) >> 8) & 0xff);
            var ihrcLowFrequency = config.OtpBuffer.GetTrimFrequency(TrimType.IHRC_LOW)?.Frequency ?? 0;
            //Byte 16: counter4 low byte 
            configData[16] = (byte)(OtpUtils.CalcTrimCounter(ihrcLowFrequency) & 0xff);
            //Byte 17: counter4 high byte 
            configData[17] = (byte)((OtpUtils.CalcTrimCounter(ihrcLowFrequency) >> 8) & 0xff);
            double ihrcLowTolerance = OtpUtils.GetTrimToleranceLowFrequency(config.OtpBuffer, config.Chip);
            //Byte 18: counter5 low byte 
            configData[18] = (byte)(OtpUtils.CalcTrimCounter(OtpUtils.GetTrimUpperBond(ihrcLowFrequency, ihrcLowTolerance)) & 0xff);
            //Byte 19: counter5 high byte 
            configData[19] = (byte)((OtpUtils.CalcTrimCounter(OtpUtils.GetTrimUpperBond(ihrcLowFrequency, ihrcLowTolerance)) >> 8) & 0xff);
            //Byte 20: counter6 low byte 
            configData[20] = (byte)(OtpUtils.CalcTrimCounter(OtpUtils.GetTrimLowerBond(ihrcLowFrequency, ihrcLowTolerance)) & 0xff);
            //Byte 21: counter6 high byte 
            configData[21] = (byte)((OtpUtils.CalcTrimCounter(OtpUtils.GetTrimLowerBond(ihrcLowFrequency, ihrcLowTolerance)) >> 8) & 0xff);
            //Byte22: b0:0->enable, 1->disable rolling code
            configData[22] = (byte)(config.RollingCodeConfig.Enable ? 1 : 0);
            //Byte22: b3:0->erase and program rolling code, 1->do nothing
            configData[22] |= (byte)(config.RollingCodeConfig.RepeatRollingCode ? 0 : 1 << 3);
            // By this point, bit 0 of byte 22 is set when rolling code is enabled. Bit 3 is set
            // when RepeatRollingCode is false, because the ternary binds after the shift and
            // yields 0 or 8. Bit 2 for shift mode is added only for these two families. Example:
            // enabled, not repeating, shift mode on such a family and write limit on gives 1|8|4|2
            // = 0x0F.
            if (new[] { ChipFamily.NY8B, ChipFamily.NY8B_X }.Any(family => family == config.Chip.Family))
            {
                //Byte22: b2: 0->increase mode, 1->shift mode
                configData[22] |= (byte)(config.RollingCodeConfig.RollingCodeMode == RollingCodeMode.Shift ? 1 << 2 : 0);
            }
            //Byte22: b1 0->disable write limitted, 1->enabled write limitted
            configData[22] |= (byte)(config.EnabledWriteLimited ? 0x2 : 0);
            //Byte23: unit value //increased or shifted
            configData[23] = (byte)config.RollingCodeConfig.InsertValue.StepValue;
            // Increase mode sends the 24-bit start value in bytes 24–26, so a start of 0x123456
            // gives 0x56, 0x34, 0x12. Other modes put 0xFF there and carry the start value only in
            // the 64-bit fields from byte 59.
            var insertValue = config.RollingCodeConfig.InsertValue;
            if (config.RollingCodeConfig.RollingCodeMode == RollingCodeMode.Increase)
            {
                //have it if the mode is increased mode
                //Byte24-26: start rolling code address(start value:24bits)
                configData[24] = (byte)(insertValue.StartValue & 0xFF);
                configData[25] = (byte)((insertValue.StartValue >> 8) & 0xFF);
                configData[26] = (byte)((insertValue.StartValue >> 16) & 0xFF);
            }
            else
            {
                configData[24] = 0xff;
                configData[25] = 0xff;
                configData[26] = 0xff;
            }
            //Byte 27: Fix 0xFF
            configData[27] = 0xff;
            //Byte 28: Fix 0xFF
            configData[28] = 0xff;
            //Byte 29: Fix 0xFF
            configData[29] = 0xff;
            //Byte 30: external memory mode
            configData[0x1E] = 0;
            // Byte 30 stays 0 when the external memory action is disabled, whatever its mode.
            var externalMemoryDownloadAction = config.DeviceAction.ExternalMemoryAction;
            if (externalMemoryDownloadAction.Enable)
            {
                // None is sent as 14. Every other mode is sent as its enum value.
                configData[0x1E] = externalMemoryDownloadAction.Mode == ExternalMemoryActionMode.None ? (byte)14 : (byte)externalMemoryDownloadAction.Mode;
            }
            //Byte31: trim frequency
            var eepromFrequency = config.OtpBuffer.GetTrimFrequency(TrimType.EEPROM)?.Frequency ?? 0;
            // Only the low byte of the EEPROM trim counter goes here. Its high byte goes to byte
            // 95, just before the bounds.
            configData[0x1F] = (byte)(OtpUtils.CalcTrimCounter(eepromFrequency) & 0xff);
            //Byte32: regulator voltage
            configData[0x20] = 0x0;
            //Byte33: chip download mode
            configData[0x21] = 0;
            // Byte 33 stays 0 when the chip action is disabled.
            var otpDownloadAction = config.DeviceAction.ChipAction;
            if (otpDownloadAction.Enable)
            {
                // None is sent as 7. Every other mode is sent as the enum value truncated to a
                // byte.
                configData[0x21] = otpDownloadAction.Mode == ChipActionMode.None ? (byte)7 : (byte)otpDownloadAction.Mode;
            }
            //Byte34: mode; 0:release; 1:test
            configData[0x22] = (byte)(config.ConfigData.ReleaseMode ? 1 : 0);
            //Byte35: enabled enforce program
            configData[0x23] |= (byte)(config.EnabledEnforceProgram ? 0x5 : 0x0);
            //Byte36-37: OTP check sum 16bit
            var otpCheckSum = config.OtpBufferChecksum;
            // The OTP checksum is stored low byte first in bytes 36–37. Byte 35 just above uses |=
            // but starts from zero, so it ends up as 5 or 0.
            configData[0x24] = (byte)(otpCheckSum & 255);
            configData[0x25] = (byte)((otpCheckSum >> 8) & 255);
            // The bin checksum text is parsed as hexadecimal, and Convert.ToInt32 throws on
            // non-hex text or on more than eight digits. That exception propagates out of
            // GenerateConfigData. Its low, middle and high bytes go to 38, 39 and 0x56 (86), so
            // "12ABCD" gives 0xCD, 0xAB and 0x12. Without a bin file, bytes 38–39 are 0xFF but
            // byte 86 stays 0.
            if (config.BinFile != null)
            {
                var binFileChecksum1 = Convert.ToInt32(config.BinFile.Checksum, 16);
                configData[0x26] = (byte)((int)binFileChecksum1 & 0xff);
                configData[0x27] = (byte)(((int)binFileChecksum1 & 0xff00) >> 8);
                configData[0x56] = (byte)(((int)binFileChecksum1 & 0xff0000) >> 16);
            }
            else
            {
                configData[0x26] = 0xff;
                configData[0x27] = 0xff;
            }
            //Byte 40: eeprom size
            configData[0x28] = 0;
            // Byte 40 holds the floor of log2 of the EEPROM size, so 256 and 300 bytes both give
            // 8. It stays 0 without a bin file, without EEPROM support, when the body is not an
            // NY8MaskRom, or when its size is 0.
            if (config.BinFile != null && Bin.Utils.BinFileUtility.SupportEEPROMIcBody(config.BinFile))
            {
                if (MaskRomManager.GetBody(config.Chip.Id.GetDescription()) is NY8MaskRom nY8MaskRom && nY8MaskRom.EEPROMSizeInByte != 0)
                {
                    configData[0x28] = (byte)Log2(nY8MaskRom.EEPROMSizeInByte);
                }
            }
            //Byte 41: instruction type and skip rolling code verify
            if (config.RollingCodeConfig.RollingCodeMode == RollingCodeMode.Increase)
            {
                configData[0x29] = 0x1;
            }
            else
            {
                configData[0x29] = (byte)(config.RollingCodeConfig.CustomRollingCodeSetting.InstructionType == InstructionType.Timing ? 0 : 1);
            }
            // Byte 41 is 1 in increase mode. In other modes it is 0 for timing-type instructions
            // and 1 for any other type. Bit 4 is added only when rolling code is enabled and its
            // verification is skipped, giving 0x11 in increase mode.
            if (config.RollingCodeConfig.Enable && config.RollingCodeConfig.SkipRollingCodeVerify)
            {
                configData[0x29] |= 1 << 4;
            }
            //Byte 42: number of address command
            var numberOfAddressCommand = config.RollingCodeConfig.RollingCodeMode == RollingCodeMode.Increase
                ? 2
                : config.RollingCodeConfig.CustomRollingCodeSetting.AddressData.Count;
            // Increase mode always reports two address commands, matching the fixed addresses 14
            // and 15 below. Other modes report the number of custom addresses.
            configData[0x2A] = (byte)numberOfAddressCommand;

            List<int> addresses;
            if (config.RollingCodeConfig.RollingCodeMode != RollingCodeMode.Increase)
            {
                addresses = config.RollingCodeConfig.CustomRollingCodeSetting.AddressData;
            }
            else
            {
                addresses = new List<int>();
                addresses.Add(14);
                addresses.Add(15);
            }

            // Each address is written as a 16-bit pair, low byte first, starting at byte 43. The
            // index is checked after each pair, so after the eighth pair it reaches 59 and the
            // loop stops. At most eight addresses fill bytes 43–58, and any further ones are left
            // out.
            int index = 0x2B;
            foreach (var address in addresses)
            {
                configData[index++] = (byte)(address & 255);
                configData[index++] = (byte)((address >> 8) & 255);
                if (index > 0x3a)
                {
                    break;
                }
            }
            //Byte 59-66: rolling start value
            //Byte 67-74: shifted start value
            //Byte 75-82: rolling end value
            //Byte 83-85: writting limit times

            var counter = config.RollingCodeConfig.InsertValue.StartValue;
            // Bytes 59–66 and 67–74 both receive the start value as 64 bits, low byte first, and
            // bytes 75–82 receive the end value. A start of 0x0102 gives 0x02, 0x01 followed by
            // six zeros.
            for (var i = 0x3b; i <= 0x42; i++)
            {
                configData[i] = (byte)((counter >> ((i - 0x3b) * 8)) & 0xff);
            }
            counter = config.RollingCodeConfig.InsertValue.StartValue;
            for (var i = 0x43; i <= 0x4a; i++)
            {
                configData[i] = (byte)((counter >> ((i - 0x43) * 8)) & 0xff);
            }
            counter = config.RollingCodeConfig.InsertValue.EndValue;
            for (var i = 0x4b; i <= 0x52; i++)
            {
                configData[i] = (byte)((counter >> ((i - 0x4b) * 8)) & 0xff);
            }

            // The writing limit count is stored as 24 bits, low byte first. Higher bits are
            // dropped.
            configData[83] = (byte)(config.WritingTimes & 0xff);
            configData[84] = (byte)((config.WritingTimes >> 8) & 0xff);
            configData[85] = (byte)((config.WritingTimes >> 16) & 0xff);

            //Byte 87-94: device name
            var chipName = MessageFactory.Replace(config.Chip.Id.GetDescription());
            chipName = OtpUtils.TruncateChipName(chipName);
            var chipNameBytes = new byte[chipName.Length];
            var chipNameBytesCount = Encoding.ASCII.GetBytes(chipName, 0, chipName.Length, chipNameBytes, 0);
            var ii = 0;
            // The name is written backwards from byte 94: the first character goes to 94, the
            // second to 93, and so on for at most eight characters ending at 87. For example,
            // "ABC" fills bytes 94, 93 and 92 and leaves 87–91 at 0. Encoding.ASCII turns any
            // non-ASCII character into '?'.
            for (var i = 94; ii < chipNameBytesCount; i--)
            {
                if (ii >= 8)
                    break;
                configData[i] = chipNameBytes[ii];
                ii++;
            }

            //Byte 95-99: trim counter and its upper and lower bond
            var otpTrimTolerance = config.OtpBuffer.GetTrimFrequency(TrimType.EEPROM)?.Tolerance ?? 0;
            // Completes the EEPROM trim counter begun at byte 31 and adds its upper and lower
            // bound counters. A missing EEPROM trim frequency or tolerance is treated as 0.
            configData[95] = (byte)((OtpUtils.CalcTrimCounter(eepromFrequency) >> 8) & 0xff);
            configData[96] = (byte)(OtpUtils.CalcTrimCounter(OtpUtils.GetTrimUpperBond(eepromFrequency, otpTrimTolerance)) & 0xff);
            configData[97] = (byte)((OtpUtils.CalcTrimCounter(OtpUtils.GetTrimUpperBond(eepromFrequency, otpTrimTolerance)) >> 8) & 0xff);
            configData[98] = (byte)(OtpUtils.CalcTrimCounter(OtpUtils.GetTrimLowerBond(eepromFrequency, otpTrimTolerance)) & 0xff);
            configData[99] = (byte)((OtpUtils.CalcTrimCounter(OtpUtils.GetTrimLowerBond(eepromFrequency, otpTrimTolerance)) >> 8) & 0xff);
            //Byte 100: option speed mode
            configData[100] = 0;
            // In verify-only IHRC trim verification, byte 100 takes bits 8–11 of the chip action
            // mode. These are the bits byte 33 loses when an enabled mode is cut to a byte: mode
            // 0x305 gives 0x05 at byte 33 and 0x03 here.
            if (config.DeviceAction.ChipAction.VerifyOnlyMode && config.DeviceAction.ChipAction.IhrcTrimVerify)
            {
                configData[0x64] = (byte)((((int)otpDownloadAction.Mode) & 0xF00) >> 8);
            }
            // Byte 101 holds the extra tolerance in its high nibble with the low nibble left at 0.
            // Values above 15 lose their upper bits.
            var extraVerifyTrimTolerance = OtpUtils.GetExtraVerifyTrimTolerance(config.Chip);
            //Byte 101: value 1 range
            configData[101] = (byte)((extraVerifyTrimTolerance << 4) & 0xf0);
            //Byte 102: ihrc trim option length
            temp7 = (byte)(!isOtpInformation || !otpDownloadInformation.TryGetOption<IOtpOption>("IHRC_TRIM", out var otpOption1) ? 0 : otpOption1.Length);
            configData[102] = temp7;
            //Byte 103: ilrc trim option length
            temp7 = (byte)(!isOtpInformation || !otpDownloadInformation.TryGetOption<IOtpOption>("ILRC_TRIM", out var otpOption2) ? 0 : otpOption2.Length);
            configData[103] = temp7;
            //Byte 104: vhrc trim option length
            temp7 = (byte)(!isOtpInformation || !otpDownloadInformation.TryGetOption<IOtpOption>("VHRC_TRIM", out var otpOption3) ? 0 : otpOption3.Length);
            configData[104] = temp7;
            //Byte 105-110: loadilrc vddlevel threshold
            var supportedVddThreshold = new[] { OtpId.NY8A053G, OtpId.NY8A053H };

            // Bytes 105–106 and 109–110 carry fixed values only for the two listed chip IDs, and
            // every other chip gets 0xFF there. Bytes 107–108 are the same for all chips.
            configData[105] = (byte)(supportedVddThreshold.Any(id => id == config.Chip.Id) ? 0xDE : 0xFF);
            configData[106] = (byte)(supportedVddThreshold.Any(id => id == config.Chip.Id) ? 0x0F : 0xFF);

            configData[107] = 0x77;
            configData[108] = 0x07;
            configData[109] = (byte)(supportedVddThreshold.Any(id => id == config.Chip.Id) ? 0x99 : 0xFF);
            configData[110] = (byte)(supportedVddThreshold.Any(id => id == config.Chip.Id) ? 0x09 : 0xFF);
            //Byte 111-112: device type
            var chips = new[] { OtpId.NY8B042G, OtpId.NY8B042H };
            // Bytes 111–115 are set only for these two chip IDs and stay 0 for all others. The
            // device type comes from the bin file as 16 bits, low byte first, and stays 0 when
            // there is no bin file or no such option. Bytes 113–115 are fixed.
            if (chips.Any(body => body == config.Chip.Id))
            {
                if (config.BinFile != null && config.BinFile.TryGetOption<long>(OptionItem.DeviceType, out var deviceTypeOption))
                {
                    var deviceType = deviceTypeOption.Value;

                    configData[111] = (byte)(deviceType & 0xFF);
                    configData[112] = (byte)((deviceType & 0xFF00) >> 8);
                }
                configData[113] = 0xDE;
                configData[114] = 0x07;
                configData[115] = 0x20;
            }

            return configData;
        }

        /// <summary>
        /// Sends a five-byte header (command, 24-bit length low byte first, type), then the payload
        /// in 4096-byte packets, reporting progress after each. The length is clipped to
        /// firmwareMaxSize, so bytes of data beyond it are never sent. Lengths over 0x400000 are
        /// rejected before anything is written. Returns true only when every packet was written;
        /// the first failed packet ends the loop. data must not be null.
        /// </summary>
        internal bool Write(byte command, byte[] data, int type, int firmwareMaxSize, IProgressHandler handle)
        {
            var length = data.Length;
            if (length > firmwareMaxSize)
            {
                length = firmwareMaxSize;
            }
            var sendData = new byte[FT_MSG_SIZE - 2]
            {
                command, 
                (byte)(length & 0xff),
                (byte)((length >> 8) & 0xff),
                (byte)((length >> 16) & 0xff),
                (byte)type
            };
            if (length > 0x400000)
            {
                return false;
            }
            if (kernel.DeviceWrite_BULK(sendData, 5000))
            {
                // Uses ceiling division: 10000 bytes gives 2 full packets plus 1 for the
                // remainder, with progress 33, 66 and 100. A zero length gives no packets, so only
                // the header is sent and true is returned.
                var count = length / MAX_PACKET_SIZE_WRITE + (((length % MAX_PACKET_SIZE_WRITE) > 0) ? 1 : 0);
                var index = 0;
                var written = true;
                while ((index < count) & written)
                {
                    var destinationIndex = MAX_PACKET_SIZE_WRITE * index++;
                    var destinationLength = ((length - destinationIndex) <= MAX_PACKET_SIZE_WRITE) ? (length - destinationIndex) : MAX_PACKET_SIZE_WRITE;
                    var destinationArray = new byte[destinationLength];
                    Array.Copy(data, destinationIndex, destinationArray, 0, destinationLength);
                    written = kernel.DeviceWrite_BULK(destinationArray, 5000);
                    handle.ProgressChange((index * 100) / count);
                }
                return (index == count) & written;
            }
            return false;
        }

        /// <summary>
        /// Entry point for callers into the same read path that firmware verification uses.
        /// </summary>
        internal bool DumpFlashContent(int length, out byte[] data, IProgressHandler handle)
        {
            return ReadFlashContent(length, out data, handle);
        }

        /// <summary>
        /// Requests length bytes with command byte 0 and type 96 (the 0x60 that Write uses for
        /// firmware), then reads a five-byte reply. Bytes 1–3 of that reply give the length the
        /// device will actually send. Blocks of up to 65536 bytes are read until that reported
        /// length is covered, so the result follows the device's count, not the requested one. Any
        /// failed read returns false with an empty array. The request carries only the low 24 bits
        /// of length.
        /// </summary>
        private bool ReadFlashContent(int length, out byte[] data, IProgressHandler handle)
        {
            var command = new byte[FT_MSG_SIZE - 2] { 0, (byte)(length & 0xff), (byte)((length >> 8) & 0xff), (byte)((length >> 16) & 0xff), 96 };
            var list = new List<byte>();
            if (kernel.DeviceWrite_BULK(command, 5000))
            {
                var count = 0;
                byte[] buffer;
                if (kernel.DeviceRead_BULK(5, out buffer,TimeOut, true, null))
                {
                    var reportedLength = buffer[1] & 0xff | ((buffer[2] << 8) & 0xff00) | ((buffer[3] << 16) & 0x00ff0000);
                    // Example: a reported 70000 bytes gives 1 full block plus 1 for the remainder.
                    // The first pass reads 65536 and advances index; the second reads the
                    // remaining 4464. index moves only on full blocks, which are all blocks but
                    // the last.
                    var dataBlockCount = ((uint)reportedLength / 65536) + ((reportedLength % 65536) > 0 ? 1 : 0);
                    var index = 0;
                    while (count < dataBlockCount)
                    {
                        long dataBlockLength;
                        if((long)(uint)reportedLength - index < MAX_PACKET_SIZE_READ)
                        {
                            dataBlockLength = reportedLength - index;
                        }
                        else
                        {
                            dataBlockLength = MAX_PACKET_SIZE_READ;
                            index += MAX_PACKET_SIZE_READ;
                        }

                        if (kernel.DeviceRead_BULK((uint)dataBlockLength, out buffer,TimeOut,true,null))
                        {
                            list.AddRange(buffer);
                        }
                        else
                        {
                            data = new byte[] { };
                            return false;
                        }
                        count++;
                        // The product is computed as long so a large block count cannot overflow
                        // before the division.
                        handle.ProgressChange((int)((count * 100L) / dataBlockCount));
                    }
                    data = list.ToArray();
                    return true;
                }
                data = new byte[] { };
                return false;
            }
            data = new byte[] { };
            return false;
        }

        /// <summary>
        /// Uses the same block-read scheme as ReadFlashContent, but the request is a seven-byte
        /// packet with a voltage byte and the length header reply is seven bytes. Voltages missing
        /// from the mapping fall back to 0, the same value as OneLine. The only failure signal is
        /// an empty array.
        /// </summary>
        internal byte[] DumpOtpContent(int length, VddVoltage voltage, IProgressHandler handle)
        {
            var voltageMapping = new Dictionary<VddVoltage, byte>
            {
                {VddVoltage.OneLine, 0x0},
                {VddVoltage.OneHalfLine, 0x01}
            };
            var voltageValue = 0;
            if (voltageMapping.ContainsKey(voltage))
                voltageValue = voltageMapping[voltage];
            var command = new byte[]
            {
                0x03,
                0x19,
                (byte)((length >> 0) & 0xFF),
                (byte)((length >> 8) & 0xFF),
                (byte)((length >> 16) & 0xFF),
                0xFF,
                (byte)voltageValue
            };
            var ctx = new List<byte>();
            if (kernel.DeviceWrite_BULK(command, 5000))
            {
                var currentCheckedDataBlock = 0;
                byte[] buffer;
                if (kernel.DeviceRead_BULK(7, out buffer,TimeOut,true,null))
                {
                    var reportedLength = buffer[1] & 0xff | ((buffer[2] << 8) & 0xff00) | ((buffer[3] << 16) & 0x00ff0000);
                    var dataBlockCount = ((uint)reportedLength / 65536) + ((reportedLength % 65536) > 0 ? 1 : 0);
                    var dataBlockIndex = 0;
                    while (currentCheckedDataBlock < dataBlockCount)
                    {
                        long dataBlockLength;
                        if ((long)(uint)reportedLength - dataBlockIndex < MAX_PACKET_SIZE_READ)
                        {
                            dataBlockLength = reportedLength - dataBlockIndex;
                        }
                        else
                        {
                            dataBlockLength = MAX_PACKET_SIZE_READ;
                            dataBlockIndex += MAX_PACKET_SIZE_READ;
                        }

                        if (kernel.DeviceRead_BULK((uint)dataBlockLength, out buffer, TimeOut, true, null))
                        {
                            ctx.AddRange(buffer);
                        }
                        else
                        {
                            return new byte[] { };
                        }
                        currentCheckedDataBlock++;
                        handle.ProgressChange((int)(currentCheckedDataBlock * 100 / dataBlockCount));
                    }
                    return ctx.ToArray();
                }
                return new byte[] { };
            }
            return new byte[] { };
        }

        /// <summary>
        /// Performs one write and a single read of size bytes, with no status byte and no block
        /// splitting. On failure an empty array is returned.
        /// </summary>
        internal byte[] UploadEEPROMData(int size)
        {
            var command = new byte[FT_MSG_SIZE]
            {
                0x03,
                0x2C,
                (byte)(size & 0xFF),
                (byte)((size >> 8) & 0xFF),
                (byte)((size >> 16) & 0xFF),
                0xFF,
                0xFF
            };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK((uint)size, out var data, TimeOut, true, null))
            {
                return data;
            }
            return new byte[] { };
        }

        /// <summary>
        /// Converts the action into two option values, each cut to a byte, plus a mode byte. The
        /// mode byte is 0 when the secondary option is 0, 1 when only the secondary is non-zero,
        /// and 2 when both are. Byte 1 of the command is the ReadDataSize value. DeviceMessageCode
        /// translates the one-byte reply, and a failed transfer gives FAIL.
        /// </summary>
        internal MessageCode StartOperation(ActionType actionType)
        {
            var commandMessage = OtpUtils.ActionTypeConvert(actionType);
            short primaryActionOption = commandMessage.Item1;
            short secondOptionOption = commandMessage.Item2;
            byte downloadActionOption = 0;
            if (primaryActionOption == 0 && secondOptionOption != 0)
            {
                downloadActionOption = 1;
            }
            if (primaryActionOption != 0 && secondOptionOption != 0)
            {
                downloadActionOption = 2;
            }
            var command = new byte[FT_MSG_SIZE]
            {
                3, ReadDataSize, downloadActionOption, (byte) primaryActionOption, (byte) secondOptionOption, 0xff, 0xff
            };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(1, out var buffer, TimeOut, true, null))
            {
                return DeviceMessageCode(buffer[0]);
            }
            return MessageCode.FAIL;
        }

        /// <summary>
        /// Maps the device's one-byte status. 0x80 means success and each listed code has its own
        /// message. Any other value, including unlisted ones between the listed codes, becomes the
        /// generic FAIL.
        /// </summary>
        private MessageCode DeviceMessageCode(byte code)
        {
            if (code == 0x80)
                return MessageCode.SUCCESS;
            switch (code)
            {
                case 0xE0:
                    return MessageCode.OTP_BLANKING_FAIL;
                case 0xE1:
                    return MessageCode.OTP_PROGRAM_FAIL;
                case 0xE2:
                    return MessageCode.VERIFY_ERROR;
                case 0xE3:
                    return MessageCode.COB_HAVE_BE_PROTECTED_OTP;
                case 0xE4:
                    return MessageCode.COB_NOT_FOUND_OTP;
                case 0xE5:
                    return MessageCode.NO_BIN_DATA_IN_DEVICE;
                case 0xE8:
                    return MessageCode.OTP_CONFIG_REVISION_NOT_MATCH;
                case 0xE9:
                    return MessageCode.TRIM_OVER_LIMIT;
                case 0xEA:
                    return MessageCode.PROGRAM_ROLLING_CODE_FAIL;
                case 0xEB:
                    return MessageCode.OVER_PORGRAM_COUNT;
                case 0xEC:
                    return MessageCode.OTP_TRIM_FAIL;
                case 0xF0:
                    return MessageCode.EEPROM_BLANK_FAIL;
                case 0xF1:
                    return MessageCode.EEPROM_PROGRAM_FAIL;
                case 0xF2:
                    return MessageCode.EEPROM_VERIFY_FAIL;
                case 0xF3:
                    return MessageCode.EEPROM_ERASE_FAIL;
                case 0xF6:
                    return MessageCode.CP_FAIL_DIE;
                case 0xF7:
                    return MessageCode.IC_TEST_FAIL;
                case 0xFA:
                    return MessageCode.POOR_CONTACT;
                default:
                    return MessageCode.FAIL;
            }
        }

        /// <summary>
        /// Parses the 95-byte configuration read-back. The chip ID is read as two 16-bit values
        /// from offsets 2 and 4 and block-copied back into four bytes. Since BitConverter and
        /// Buffer.BlockCopy both use machine byte order, chipIds equals bytes 2–5 unchanged. Bytes
        /// 10–11 are read low byte first and passed through CalcTrimCounter, and the pitch type is
        /// always 0. On failure config is null.
        /// </summary>
        internal bool ReadConfigure(out OtpDeviceUploadConfigData config)
        {
            if (ReadConfigure(out byte[] configData))
            {
                var chipIds = new byte[4];
                Buffer.BlockCopy(new[] { BitConverter.ToUInt16(configData, 2), BitConverter.ToUInt16(configData, 4) }, 0, chipIds, 0, chipIds.Length);
                var chip = OtpUtils.CombineOtpId(chipIds, null);
                var ihrcTrimFrequency = ((configData[10] & 0xFF) | ((configData[11] & 0xFF) << 8));
                var ihrcTrimCounter = OtpUtils.CalcTrimCounter(ihrcTrimFrequency);
                var pitchType = 0;
                config = new OtpDeviceUploadConfigData(chip, pitchType, ihrcTrimCounter, ihrcTrimFrequency);
                return true;
            }
            config = null;
            return false;
        }



        /// <summary>
        /// Raw counterpart of the parsing overload, used by WriteConfigure for its read-back
        /// comparison. bufferData is null whenever false is returned.
        /// </summary>
        internal bool ReadConfigBufferData(out byte[] bufferData)
        {
            if (ReadConfigure(out bufferData) && bufferData!= null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Succeeds only if both transfers work and byte 0 of the 95-byte reply is 0x80. That
        /// status byte stays in the returned array.
        /// </summary>
        private bool ReadConfigure(out byte[] configData)
        {
            var command = new byte[FT_MSG_SIZE - 2] { 0x03, 0x16, 0xff, 0xff, 0xff };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(0x5f, out configData,TimeOut,true,null) && configData[0] == 0x80)
                return true;
            configData = null;
            return false;
        }

        /// <summary>
        /// Sends 16-bit start and end addresses, low byte first, in a 16-byte packet. The first
        /// four bytes of the 64-byte reply form the checksum, low word first, so 78 56 34 12 gives
        /// 0x12345678. The value is assembled as a long, so a set top bit still gives a positive
        /// number. On failure dataChecksum is 0.
        /// </summary>
        internal bool OtpDataChecksum(int startAddress, int endAddress, out long dataChecksum)
        {
            var command = new byte[16]
            {
                0x3,0x25, (byte) (startAddress & 0xFF),
                (byte) ((startAddress >> 8) & 0xFF),
                (byte) (endAddress & 0xFF), (byte) ((endAddress >> 8) & 0xFF),
                0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF
            };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(64, out var checksum,TimeOut,true,null))
            {
                var checksumHigh = (checksum[2] & 0xFF) | ((checksum[3] << 8) & 0xFF00);
                var checksumLow = (checksum[0] & 0xFF) | ((checksum[1] << 8) & 0xFF00);
                dataChecksum = ((long)checksumHigh << 16) | (uint)checksumLow;
                return true;
            }
            dataChecksum = 0;
            return false;
        }

        /// <summary>
        /// Reads one data byte near an OTP address. An odd address is rounded down to the even one
        /// below and the answer is taken from reply byte 3 instead of byte 2, so 0x101 requests
        /// 0x100 and returns result[3]. Only the low five bits of each chip ID and the low 16 bits
        /// of the firmware version are sent.
        /// </summary>
        internal bool UploadOtpData(int startAddress, Otp otp, int firmwareVersion, out byte dataBytes)
        {
            var dataLengthFlag = false;
            if (startAddress % 2 != 0)
            {
                dataLengthFlag = true;
                startAddress -= 1;
            }
            var command = new byte[0x10]
            {
                0x3,
                0x26,
                (byte) (startAddress & 0xFF),
                (byte) ((startAddress >> 8) & 0xFF),
                (byte) (otp.ChipId0 & 0x1F),
                (byte) (otp.ChipId1 & 0x1F),
                (byte) (firmwareVersion & 0xFF),
                (byte) ((firmwareVersion >> 8) & 0xFF),
                0xFF,
                0xFF,
                0xFF,
                0xFF,
                0xFF,
                0xFF,
                0xFF,
                0xFF
            };
            dataBytes = 0x00;
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(64, out var result,TimeOut,true,null))
            {
                // A reply with 0x55 in byte 0 or 0xAA in byte 1 is refused before the success
                // check. Success needs 0x80 followed by 0x00; any other reply also returns false
                // with dataBytes left at 0.
                if(result[0] == 0x55 || result[1] == 0xAA) return false;
                if (result[0] == 0x80 && result[1] == 0x0)
                {
                    dataBytes = dataLengthFlag ? result[3] : result[2];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the ID into a 64-byte packet from byte 3, after a 0xFF in byte 2.
        /// ReadDownloadTimeId sends the same first two bytes but 0x00 in byte 2. The ID may be at
        /// most 61 bytes; a longer one runs past the packet and throws IndexOutOfRangeException.
        /// Bytes after the ID stay 0, and success requires 0x80 in reply byte 0.
        /// </summary>
        internal bool WriteDownloadTimeId(byte[] downloadTimeId)
        {
            var command = new byte[ReadDataSize];
            command[0] = 3;
            command[1] = 0x28;
            command[2] = 0xff;
            var id = 0;
            var index = 3;
            while (id < downloadTimeId.Length)
            {
                command[index] = downloadTimeId[id];
                id++;
                index++;
            }
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(64, out var result,TimeOut,true,null) &&
                result[0] == 0x80)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the 16 bytes that follow the 0x80 status in the 64-byte reply. On failure it
        /// returns an empty array.
        /// </summary>
        internal bool ReadDownloadTimeId(out byte[] downloadTimeId)
        {
            var command = new byte[FT_MSG_SIZE + 9] {0x3, 0x28, 0x0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(64, out var result,TimeOut,true,null) &&
                result[0] == 0x80)
            {
                downloadTimeId = new byte[16];
                for (var i = 0; i < 16; i++)
                {
                    downloadTimeId[i] = result[i + 1];
                }
                return true;
            }
            downloadTimeId = new byte[0x00];
            return false;
        }

        /// <summary>
        /// The two states send different fixed pairs in bytes 2–3, with the remaining bytes set to
        /// 0xFF. The 200 ms pause happens whether or not the write succeeded, and no reply is read.
        /// DisplaySwitch and KeyLock follow the same pattern with their own byte 1.
        /// </summary>
        internal bool BuzzerSwitch(bool enable)
        {
            var command = new byte[FT_MSG_SIZE + 2] { 0x3, 0x23, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            command[2] = enable ? (byte)0x5a : (byte)0xa5;
            command[3] = enable ? (byte)0x37 : (byte)0x73;
            var ret = kernel.DeviceWrite_BULK(command, 5000);
            Thread.Sleep(200);
            return ret;
        }

        internal bool DisplaySwitch(bool enable)
        {
            var command = new byte[FT_MSG_SIZE + 2] { 0x3, 0x3e, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            command[2] = enable ? (byte)0x5a : (byte)0xa5;
            command[3] = enable ? (byte)0x37 : (byte)0x73;
            var ret = kernel.DeviceWrite_BULK(command, 5000);
            Thread.Sleep(200);
            return ret;
        }

        internal bool KeyLock(bool isLock)
        {
            var command = new byte[FT_MSG_SIZE + 2] { 0x3, 0x24, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            command[2] = isLock ? (byte)0x5a : (byte)0xa5;
            command[3] = isLock ? (byte)0x37 : (byte)0x73;
            var ret = kernel.DeviceWrite_BULK(command, 5000);
            Thread.Sleep(200);
            return ret;
        }

        /// <summary>
        /// Reads a two-byte count, low byte first. The result is at most 65535, so -1 cannot be
        /// mistaken for a count and marks a failed transfer.
        /// </summary>
        internal int ReadMtpProgramTimes()
        {
            // Send Command
            var command = new byte[FT_MSG_SIZE - 1] { 0x03, 0x31, 0xFF, 0xFF, 0xFF, 0xFF };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(2, out var response,TimeOut,true,null))
            {
                return response[0] | (response[1] << 8);
            }
            return -1;
        }

        /// <summary>
        /// Computes the floor of the base-2 logarithm by repeated halving: 1024 gives 10, 1000
        /// gives 9, and 0, 1 or negative values give 0.
        /// </summary>
        private static int Log2(int value)
        {
            if (value <= 0 || value == 1)
                return 0;
            try
            {
                return (1 + Log2(value >> 1));
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
    }
}
