using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    public class MCUWriter : SmartWriterBase, IChecksumCompare, IRollingCodeDevice, IEEPROMDevice, IInSystemProgramingDevice
    {
        /// <summary>
        /// the option address size
        /// </summary>
        private const int OptionAddressSize = 4;

        /// <summary>
        /// the config address size
        /// </summary>
        private const int ConfigAddressSize = 8;
     
        #region Property

        /// <inheritdoc />
        public override DeviceType Type => DeviceType.MCU_Writer;

        /// <summary>
        /// The device class ID
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid("CF0A9B77-977D-4DBF-B31F-B7805F5DA4A2");

        /// <inheritdoc/>
        public override string HardwareID { get; } = "VID_0097&PID_FF0B";

        /// <summary>
        /// the device name
        /// </summary>
        public override String DeviceName { get; } = MessageFactory.Replace(DeviceType.MCU_Writer.GetDescription());

        /// <inheritdoc/>
        internal override int CurrentFirmwareVersion { get; } = CurrentFirmware;

        /// <summary>
        /// Current firmware
        /// </summary>
        public static int CurrentFirmware => 336;

        /// <inheritdoc/>
        protected override ExternalMemoryType SupportExternalMemoryType { get; } = ExternalMemoryType.EEPROM;

        /// <inheritdoc/>
        internal override bool SupportVddCheck
        {
            get
            {
                UpdateFirmwareVersion();
                return FirmwareVersion >= 281 || FirmwareVersion < 256;
            }
        }

        /// <inheritdoc/>
        internal override byte[] FirmwareData { get; } = Properties.Resources.mcu_writer_a_firmware;

        /// <inheritdoc/>
        internal override bool SupportCheckCpPassBit { get; } = true;
        #endregion

        //建構式
        public MCUWriter(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true) : base(CLASS_ID, writingTimeAction, autoUpdateFirmware)
        {
            this.Name = DeviceName;
        }

        /// <inheritdoc/>
        internal override void CreateCommand()
        {
            if (Command == null)
            {
                // The command object is created only once. Later calls keep the existing instance
                // even if the kernel has changed since.
                Command = new MCUWriterVerACommand(Kernel);
            }
        }

        /// <inheritdoc/>
        internal override bool CheckDownloadInformation(Otp otp)
        {
            // A chip with no download information is accepted only for NY8A062G60; any other such
            // chip is refused. A chip that has download information always passes.
            if (otp.OtpDownloadInformation == null)
            {
                //60high不走ISP功能(因API會用到，所以會在這補上trim_vdd)，18low not support
                if (otp.Id == OtpId.NY8A062G60)
                {
                    //Ok
                }else return false;
            };

    
            return true;
        }

        /// <summary>
        /// Reads chip otp data and program option data.
        /// </summary>
        /// <param name="otp">chip</param>
        /// <returns>Chip data with program and option</returns>
        private byte[] ReadChipData(Otp otp)
        {
            // Program region data + option region data
            byte[] chipData = new byte[otp.RomWithOcdSize + ChipInformationService.OtpConfigSize(otp)];

            // 取得Program區的chip-data
            byte[] chipDataProgram = Command.UploadOtpData(otp.RomWithOcdSize, otp, AddressType.Program);

            // Only MCUWriterVerACommand can upload the option region. With any other command an
            // empty array is returned, and callers treat that as a read failure.
            if(Command is MCUWriterVerACommand cmd)
            {
                // 取得Option區的 chip-data
                byte[] chipDataOption = cmd.UploadChipOptionData(ChipInformationService.OtpConfigSize(otp), AddressType.Program);
                Buffer.BlockCopy(chipDataProgram, 0, chipData, 0, otp.RomWithOcdSize);
                Buffer.BlockCopy(chipDataOption, 0, chipData, otp.RomWithOcdSize, ChipInformationService.OtpConfigSize(otp));
            }
            else
            {
                return new byte[0];
            }

            return chipData;
        }

        /// <inheritdoc/>
        public IDeviceResult OtpDataChecksumCompare(IBinFile binFile, WriterConfigData config, out BinVsOtpCompareResult binVsOtpCompareResult, bool skipCodeChecksum)
        {
            // The out value is set to an NA-chip result before any early return, so callers never
            // see it unassigned.
            binVsOtpCompareResult = new BinVsOtpCompareResult(OtpManager.GetBody(OtpId.NA));

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            // Claims the device for this operation. The matching Cancel_Download_Flag in finally
            // releases it on every path after this point. The two checks above return before the
            // claim, so they must not release it.
            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            try
            {
                GetChipResult getChipResult = GetOtp(OtpId.NA);
                Otp otp = getChipResult.Otp;
                binVsOtpCompareResult = new BinVsOtpCompareResult(otp);
                IDeviceResult resultStatus = CheckChipStatus(getChipResult);

                //if check chipstatus fail, return error code.
                if (!resultStatus.Success)
                {
                    return resultStatus;
                }
                // only support NY8A062D_MCU_Writer
                if (new ChipFamily[] { ChipFamily.NY8A088D, ChipFamily.NY8B062D }.All(family => family != otp.Family))
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }

                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }

                // 讀取在Chip中的Data
                byte[] chipData = ReadChipData(otp);

                if (chipData == null || chipData.Length == 0)
                {
                    return CreateDeviceResult(MessageCode.READ_IC_DATA_FAIL, false);
                }

                //Enforce program => error , stop operation
                if (OtpIsEnforceProgram(otp, chipData))
                {
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_ENFORCE_OTP, false);
                }

                // get bin file buffer.
                BinBufferResult result = BinFileFactory.GetBuffer(otp, binFile, config, out IBuffer buffer);

                if (!result.Ok)
                {
                    //New Error Message
                    return BinFileFactory.CreateOtpDeviceResult(result, this.DeviceName, otp);
                }

                byte[] sourceBuffer = buffer.ToArray();
                int progamSize = otp.RomWithOcdSize;
                // The rolling-code bytes are taken from the chip itself. When verification is
                // skipped, those same chip values are merged into the expected program data, so
                // these addresses compare equal.
                Dictionary<int, byte> rollignCodeData = ReadRollingCodeDataByte(otp, config.RollingCode, chipData);
                bool isOtpProgramMatch = true;
                bool isOtpOptionMatch = true;

                byte[] chipProgramBuffer = new byte[progamSize];
                Buffer.BlockCopy(chipData, 0, chipProgramBuffer, 0, progamSize);

                // Rolling-code addresses are skipped only when rolling code is enabled and
                // skip-verify is also set.
                bool skipRollingCode = config.RollingCode.Enable && config.RollingCode.SkipRollingCodeVerify;

                // 產生燒錄資料
                byte[] programData = OtpUtils.BinProgramData(sourceBuffer, skipRollingCode, rollignCodeData, progamSize);

                List<int> ignoreAddressList = new List<int>();

                // 略過Code checksum 範圍
                if (skipCodeChecksum)
                {
                    ignoreAddressList.AddRange(ChipInformationService.GetCodeChecksumAddress(otp));
                }
               
                // 略過Rolling code 範圍
                if (skipRollingCode)
                {
                    ignoreAddressList.AddRange(rollignCodeData.Keys);
                }

                // The program compare stops at the first differing byte outside the ignore list.
                // List.Contains makes this O(n·k) over the program size.
                for (int i = 0; i < progamSize; i++)
                {
                    if (!ignoreAddressList.Contains(i))
                    {
                        if (programData[i] != chipData[i])
                        {
                            isOtpProgramMatch = false;
                            break;
                        }
                    }
                }

                int optionSize = ChipInformationService.OtpConfigSize(otp);
                // Option bytes the chip table marks as ignorable are read from the chip and handed
                // to BinOptionData. The expected option data then carries the chip's own values
                // there, so the loop below can compare every option byte with no skip list.
                Dictionary<int, byte> otpOptionIgnoreAddress = ReadNY8OptionSkipDataByte(progamSize, otp, chipData);
                byte[] optionBuffer = new byte[optionSize];
                Buffer.BlockCopy(chipData, progamSize, optionBuffer, 0, optionSize);
                byte[] optionData = OtpUtils.BinOptionData(otp, sourceBuffer, progamSize, optionSize, otpOptionIgnoreAddress);

                for (int i = 0; i < optionSize; i++)
                {
                    if (optionData[i] != optionBuffer[i])
                    {
                        isOtpOptionMatch = false;
                        break;
                    }
                }

                bool hasCheckOcd = false;

                // The OCD check runs only after a program mismatch, only when the chip has an OCD
                // area, and only when that area starts inside the ROM. It tells apart a mismatch
                // caused by on-chip-debug code that sits in the program region.
                if (!isOtpProgramMatch && otp.OcdSizeInByte != 0 && otp.OcdStartAddressInByte < otp.RomSizeInByte)
                {
                    hasCheckOcd = CheckChipHasOcd(otp, chipProgramBuffer);
                }

                // Success means the compare ran. The real match result is carried in
                // binVsOtpCompareResult.
                binVsOtpCompareResult = new BinVsOtpCompareResult(otp, new CompareResult(isOtpOptionMatch, isOtpProgramMatch), skipRollingCode, hasCheckOcd);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch
            {
                // Any exception during the read or compare is reported as READ_FAIL. The finally
                // block still releases the download flag.
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <inheritdoc/>
        public IDeviceResult GetOtpDataChecksum(out Otp otp, out int checksum, out Dictionary<int, byte> programExtraDataList, out Dictionary<int, byte> optionExtraDataList)
        {
            // All out values get defaults first, so every early return leaves them defined: a null
            // chip, checksum 0, and empty dictionaries.
            otp = null;
            checksum = 0x00;
            programExtraDataList = new Dictionary<int, byte>();
            optionExtraDataList = new Dictionary<int, byte>();

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            // There is no catch here, so exceptions reach the caller. The finally block still
            // releases the download flag.
            try
            {
                GetChipResult getChipResult = GetOtp(OtpId.NA);
                otp = getChipResult.Otp;
                IDeviceResult resultStatus = CheckChipStatus(getChipResult);

                //if check chipstatus fail, return error code.
                if (!resultStatus.Success)
                {
                    return resultStatus;
                }

                Otp body = otp;

                // The chip is copied into a local because an out parameter cannot be captured in a
                // lambda.
                if (new ChipFamily[] { ChipFamily.NY8A088D, ChipFamily.NY8B062D }.All(family => family != body.Family))
                {
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);
                }

                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }

                int programRomSize = otp.RomWithOcdSize;
                int optionConfigSize = ChipInformationService.OtpConfigSize(otp);

                // 讀取在Chip中的Data
                byte[] chipData = ReadChipData(otp);

                //Enforce program => error , stop operation
                if (OtpIsEnforceProgram(otp, chipData))
                {
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_ENFORCE_OTP, false);
                }

                // get chip program checksum
                int programDataChecksum = ReadFwProgramChecksum(programRomSize, chipData);
                int optionConfigSizeInByte = ChipInformationService.OtpConfigSize(otp);
                int optionConfigChecksum = ReadFwOptionChecksum(programRomSize, optionConfigSizeInByte, chipData);
                checksum = programDataChecksum + optionConfigChecksum;

                // program extra data
                programExtraDataList = ReadRollingCodeDataByte(otp, new ConfigRollingCode(), chipData);

                // option extra data
                optionExtraDataList = ReadNY8OptionSkipDataByte(programRomSize, otp, chipData);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <inheritdoc/>
        public override IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo)
        {
            otpChipInfo = null;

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
                GetChipResult getChipResult = GetOtp(OtpId.NA);
                Otp otp = getChipResult.Otp;
                IDeviceResult resultStatus = CheckChipStatus(getChipResult);

                //if check chipstatus fail, return error code.
                if (!resultStatus.Success)
                {
                    return resultStatus;
                }

                // NY8B092K takes a shorter path. It reads only as many program bytes as the
                // code-checksum addresses need, and skips the option region entirely. Rolling
                // code, enforce and ISP are reported as defaults.
                if(otp.Family == ChipFamily.NY8B092K)
                {
                    bool hasEnableCodeChecksum = false;
                    int checkSum = 0x00;
                    if (ChipInformationService.SupportCodeChecksum(otp))
                    {
                        // Reads up to the highest checksum address plus 16 bytes. For example, if
                        // the highest address is 0x1FFE, 0x200E bytes are read. The 16-byte margin
                        // makes sure the checksum bytes fall inside the uploaded data.
                        int codeChecksumLength = ChipInformationService.GetCodeChecksumAddress(otp).Max() + 16; // 多讀16bytes, 避免之前的MCUWriter版本沒有卷動扣除addr 3bytes oversize.
                        byte[] chipDataa = Command.UploadOtpData(codeChecksumLength, otp, AddressType.Program);
                        CodeChecksumResult codeChecksumResult = ChipInformationService.CalculateCodeChecksum(otp, chipDataa);
                        hasEnableCodeChecksum = codeChecksumResult.HasCodeChecksum;
                        checkSum = codeChecksumResult.CodeChecksum;
                    }
                    // Release mode is reported as true here, and rolling code as 0.
                    otpChipInfo = new OtpChipInformation(otp, null, checkSum, 0, false, hasEnableCodeChecksum, false, true, -1);
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
                else
                {

                    // 讀取在Chip中的Data
                    byte[] chipData = ReadChipData(otp);

                    if (chipData == null || chipData.Length == 0)
                    {
                        return CreateDeviceResult(MessageCode.READ_IC_DATA_FAIL, false);
                    }

                    bool hasEnableCodeChecksum = IsSupportCodeChecksum(otp, chipData);
                    int checkSum = ReadCodeChecksum(otp, chipData);
                    bool enforceProgram = OtpIsEnforceProgram(otp, chipData);
                    bool hasRollingCode = OtpHasRollingCode(otp, chipData);
                    int rollingCode = ReadPresetRollingCode(otp, chipData);
                    bool releaseMode = ChipIsReleaseMode(otp, chipData);
                    Tuple<bool, bool> isp = ChipInformationService.ISP_Function(otp, chipData);
                    // The last argument is -1 because ISP is an SDK option, not a value read from
                    // this chip. The ISP state read from the chip is applied separately on the
                    // next line.
                    otpChipInfo = new OtpChipInformation(otp, null, checkSum, rollingCode, enforceProgram, hasEnableCodeChecksum, hasRollingCode, releaseMode, -1); // ISP本身是SDK的選項
                    otpChipInfo.SetISPStatus(isp.Item1, isp.Item2);
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
             
            }
            catch
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <inheritdoc/>
        public ulong ReadChipRollingCode(ConfigRollingCode rolingCodeSetting)
        {
            // A null or disabled setting returns 0 without touching the device. A protected chip,
            // an empty read, or no rolling code on the chip also return 0. A result of 0 therefore
            // does not mean the code is zero.
            if (rolingCodeSetting is null || !rolingCodeSetting.Enable)
            {
                return 0;
            }

            Otp otp = GetOtp(OtpId.NA).Otp;

            if (otp.IsProtected)
            {
                return 0;
            }

            // 讀取在Chip中的Data
            byte[] chipData = ReadChipData(otp);

            if (chipData == null || chipData.Length == 0)
            {
                return 0;
            }

            bool hasRollingCode = OtpHasRollingCode(otp, chipData);

            if (!hasRollingCode)
            {
                return 0;
            }

            ulong rollingCodeValue = 0;

            // NY8 build-in address rollingCodeValue
            if (rolingCodeSetting.RollingCodeMode == RollingCodeMode.Preset)
            {
                // Preset mode reads the family's fixed rolling-code addresses. It does not use the
                // custom address list.
                rollingCodeValue = (ulong)ReadPresetRollingCode(otp, chipData);
            }
            else
            {
                // custom address rollingCodeValue
                List<byte> rollingCode = new List<byte>();
                List<int> addressList = new List<int>();
                addressList.AddRange(rolingCodeSetting.CustomRollingCodeSetting.AddressData);

                // In byte mode each address is a word index. Only the even (low) byte at address*2
                // is used, and it is stored inverted on the chip, so it is flipped back with ~.
                if (rolingCodeSetting.CustomRollingCodeSetting.InstructionType == InstructionType.Byte)
                {
                    // LSB 
                    addressList.Reverse();

                    foreach (int address in addressList)
                    {
                        byte byteValue = (byte)~chipData[address * 2];
                        rollingCode.Add(byteValue);
                    }

                    // add padding value because of 64 bit value.
                    for (int zeroCount = rollingCode.Count; zeroCount < 8; zeroCount++)
                    {
                        rollingCode.Insert(0, 0);
                    }
                }
                else
                {
                    // In instruction mode each address supplies a 14-bit word. That word is the
                    // inverted low byte plus the low 6 bits of the inverted high byte. The word at
                    // list position n is placed at bit n*14.
                    byte[] dataBytes = new byte[addressList.Count * 2];
                    int byteIdx = 0;
                    int bufferIndex = 0;

                    while (byteIdx < addressList.Count)
                    {
                        dataBytes[bufferIndex] = (byte)~chipData[addressList[byteIdx] * 2];
                        dataBytes[bufferIndex + 1] = (byte)~chipData[(addressList[byteIdx] * 2) + 1];
                        // temp = 低位 byte | 高位 byte
                        int value = ((dataBytes[bufferIndex + 1] & 0x3F) << 8) | (dataBytes[bufferIndex] & 0xFF);

                        // val |= temp << (counter * 14) , counter + 1; i+= 2
                        rollingCodeValue |= (ulong)value << (byteIdx * 14);
                        byteIdx += 1;
                        bufferIndex += 2;
                    }
                }

                // add padding value because of 64 bit value.
                rollingCode.Reverse();

                // In instruction mode the byte list stays empty, so the value built above is kept.
                // In byte mode the value is set here only when the list holds exactly 8 bytes.
                // More than 8 addresses leave the result at 0.
                if (rollingCode.Count == 8)
                {
                    rollingCodeValue = BitConverter.ToUInt64(rollingCode.ToArray(), 0);
                }
            }
        
            return rollingCodeValue;
        }

        /// <summary>
        /// Compare Program Buffer and ICBuffer
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="programSize">Program Size</param>
        /// <param name="bufferData">Buffer(Bin) </param>
        /// <param name="icData">ICBuffer(Read from IC)</param>
        /// <param name="supportRollingCode">Support rolling code compare</param>
        /// <returns></returns>
        private bool CompareProgram(Otp otp, int programSize, byte[] bufferData, byte[] icData, bool supportRollingCode)
        {
            //  Program Buffer and IC Buffer must has same byte size , Program Buffer 8k
            if (bufferData.Length == 0 || icData.Length == 0 || bufferData.Length != icData.Length)
            {
                return false;
            }
      
            List<int> presetRollingCodeAddress = ChipInformationService.PresetRollingCodeAddress(otp.Family);

            for (int i = 0; i < programSize; i++)
            {
                // When rolling code is supported, the family's preset rolling-code addresses are
                // skipped, because their contents differ from chip to chip.
                if (supportRollingCode)
                {
                    if (presetRollingCodeAddress.Contains(i))
                    {
                        continue;
                    }
                }

                if (bufferData[i] != icData[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Read the firmware program checksum of program area in otp
        /// </summary>
        /// <param name="programSize">Program block capacity ,16 or 8 kb</param>
        /// <param name="otpData">Otp buffer</param>
        /// <returns>the firmware program checksum of program area in otp</returns>
        private int ReadFwProgramChecksum(int programSize, byte[] otpData)
        {
            byte[] programBlock = new byte[programSize]; // 8k or 16K  
            Buffer.BlockCopy(otpData, 0, programBlock, 0, programSize);

            // The XOR-method checksum over the whole program block is returned as int. The cast
            // keeps only the low 32 bits of the long.
            long result = new ChecksumXorMethod().DataChecksumCalculation(programBlock);

            return (int)result;
        }

        /// <summary>
        /// Read the firmware program checksum of options area in otp
        /// </summary>
        /// <param name="programSize">Program block capacity ,16 or 8 kb</param>
        /// <param name="optionSize">Option block capacity ,sometimes smaller than 16 bytes</param>
        /// <param name="otpData">Otp buffer</param>
        /// <returns></returns>
        private int ReadFwOptionChecksum(int programSize, int optionSize, byte[] otpData)
        {
            byte[] optionBlock = new byte[optionSize]; // variable bytes
            Buffer.BlockCopy(otpData, programSize, optionBlock, 0, optionSize);

            // The program size is passed as the start address, so the option bytes are summed as
            // if placed just after the program region.
            long result = new ChecksumXorMethod().DataChecksumCalculation(optionBlock, programSize);

            return (int)result;
        }

        /// <summary>
        /// Read OTP NY8 rolling code data, see sdk table
        /// </summary>
        /// <param name="otp">Chip</param>
        /// <param name="configRollingCode"></param>
        /// <param name="otpData">Otp buffer</param>
        /// <returns></returns>
        private Dictionary<int, byte> ReadRollingCodeDataByte(Otp otp, ConfigRollingCode configRollingCode, byte[] otpData)
        {
            // The keys are byte addresses into the chip buffer. A duplicate address from
            // GetNY8RollingCodeAddress would make Add throw.
            var checkAddress = OtpUtils.GetNY8RollingCodeAddress(otp, configRollingCode);
            Dictionary<int, byte> ignoreAddressData = new Dictionary<int, byte>();

            foreach (var address in checkAddress)
            {
                ignoreAddressData.Add(address, otpData[address]);
            }

            return ignoreAddressData;
        }

        /// <summary>
        /// Read OTP skip check option address data , see sdk table
        /// </summary>
        /// <param name="programSize">Program block capacity ,16 or 8 kb</param>
        /// <param name="otp">Chip</param>
        /// <param name="otpData">Otp buffer</param>
        /// <returns></returns>
        private Dictionary<int, byte> ReadNY8OptionSkipDataByte(int programSize, Otp otp, byte[] otpData)
        {
            Dictionary<int, byte> ignoreAddressData = new Dictionary<int, byte>();

            foreach (var address in ChipInformationService.OptionIgnoreAddress(otp).Keys)
            {
                // Option ignore addresses are offsets within the option block, so the chip byte is
                // read at programSize + offset.
                ignoreAddressData.Add(address, otpData[programSize + address]);
            }

            return ignoreAddressData;
        }

        /// <summary>
        /// Is enforce program bit enable
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="otpData">otp buffer</param>
        /// <returns>enable or not</returns>
        private bool OtpIsEnforceProgram(Otp otp, byte[] otpData)
        {
            bool enforceProgram = false;

            // Any exception, such as a missing FamilyInfo or an address outside the buffer, counts
            // as "not enforced". A family without an enforce bit also counts as not enforced.
            try // Family("ChipFamily") may null
            {
                // 沒有相對應的能力就回傳 false( support is not exist-> return false)
                if (otp.FamilyInfo.EnforceProgramBit != null)
                {
                    // The bit lives in the config block, which starts right after the program
                    // region (RomWithOcdSize).
                    int addr = otp.RomWithOcdSize + otp.FamilyInfo.EnforceProgramBit.AddressOffsetFromConfigBlockInByte;
                    enforceProgram = OtpUtils.OtpIsEnforceProgram(otpData[addr], otp);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return enforceProgram;
        }

        /// <summary>
        /// Is release mode
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="otpData">otp buffer</param>
        /// <returns>enable or not</returns>
        private bool ChipIsReleaseMode(Otp otp, byte[] otpData)
        {
            try // Family("ChipFamily") may null
            {
                // This defaults to true in the opposite direction from the other flags. A family
                // with no release-mode bit, or any failure while reading it, counts as release
                // mode.
                if (otp.FamilyInfo.ReleaseModeBit == null)
                {
                    return true;
                }
                else
                {
                    int addr = otp.RomWithOcdSize + otp.FamilyInfo.ReleaseModeBit.AddressOffsetFromConfigBlockInByte;
                    return OtpUtils.ChipIsReleaseMode(otpData[addr], otp);
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// has enable code checksum
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="otpData">otp buffer</param>
        /// <returns>enable or not </returns>
        private bool OtpHasCodeChecksum(Otp otp, byte[] otpData)
        {
            bool hasVerifyCodeChecksum = false;

            try // Family("ChipFamily") may null
            {
                // 沒有相對應的能力就回傳 false( support is not exist-> return false)
                if (otp.FamilyInfo.CodeChecksumBit != null)
                {
                    int addr = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
                    hasVerifyCodeChecksum = OtpUtils.OtpHasCodeChecksum(otpData[addr], otp);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return hasVerifyCodeChecksum;
        }

        /// <summary>
        /// Get Otp, code checksum
        /// </summary>
        /// <param name="otp">Chip</param>
        /// <param name="otpData">Otp buffer</param>
        /// <returns>If 24bit content is 0x00FFFF or 0x00FF00 means no checksum</returns>
        private int ReadCodeChecksum(Otp otp, byte[] otpData)
        {
            // A family without a code-checksum bit returns 0. An enabled family whose checksum is
            // switched off returns 0xFFFFFF. Callers therefore see different values for
            // "unsupported" and "disabled".
            if (otp.FamilyInfo.CodeChecksumBit == null)
            {
                return 0;
            }

            if (IsSupportCodeChecksum(otp, otpData))
            {
                // get checksum address
                List<int> checkSumAddress = ChipInformationService.GetCodeChecksumAddress(otp);
                // Room is made for four checksum bytes. The address list must have at most 4
                // entries, or the copy below overflows the array.
                byte[] checkSumBytes = new byte[4];

                for (int idx = 0; idx < checkSumAddress.Count; idx++)
                {
                    checkSumBytes[idx] = otpData[checkSumAddress[idx]];
                }

                // Bytes 2 and 3 form the high part and bytes 0 and 1 the low part, in the order
                // GetCodeChecksumAddress lists them.
                byte[] h_data = new byte[] { checkSumBytes[2], checkSumBytes[3] };
                byte[] l_Data = new byte[] { checkSumBytes[0], checkSumBytes[1] };

                return OtpUtils.GetOtpCodeChecksum(h_data, l_Data, otp);
            }
            return 16777215; // 0xFFFFFF no checksum
        }

        /// <summary>
        /// is enable code checksum
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="otpData">otp buffer</param>
        /// <returns>enable or not</returns>
        private bool IsSupportCodeChecksum(Otp otp, byte[] otpData)
        {
            try // Family("ChipFamily") may null
            {

                // The RD generation is always treated as having the code checksum enabled; its
                // option bit is not read.
                if (otp.Generation == ChipGeneration.RD)
                {
                    return true; //禁止讀Option Enable Code chcecksum 
                }
                    // 沒有相對應的能力就回傳 false( support is not exist-> return false)
                    if (otp.FamilyInfo.CodeChecksumBit != null)
                {
                    int addr = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
                    // Enabled when the chosen bit of the config byte equals the family's
                    // EnableValue. That value can be 0, so a cleared bit can mean "on".
                    return ((otpData[addr] >> otp.FamilyInfo.CodeChecksumBit.BitOffset) & 0x1) == otp.FamilyInfo.CodeChecksumBit.EnableValue;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// OTP has enable rolling code 
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="otpData">otp buffer</param>
        /// <returns>has enable or not</returns>
        private bool OtpHasRollingCode(Otp otp, byte[] otpData)
        {
            // 沒有相對應的能力就回傳 false( support is not exist-> return false)
            if (otp.FamilyInfo.RollingCode is null)
            {
                return false;
            }

            try // Family("ChipFamily") may null
            {
                int addr = otp.RomWithOcdSize + otp.FamilyInfo.RollingCode.AddressOffsetFromConfigBlockInByte;
                // As with the code checksum, the bit is compared against EnableValue, not against
                // 1.
                return (((otpData[addr] >> otp.FamilyInfo.RollingCode.BitOffset) & 0x1) == otp.FamilyInfo.RollingCode.EnableValue);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// get chip rolling code value
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="otpData">otp buffer</param>
        /// <returns>rolling code value</returns>
        private int ReadPresetRollingCode(Otp otp, byte[] otpData)
        {
            List<int> presetRollingCodeAddress = ChipInformationService.PresetRollingCodeAddress(otp.Family);
            byte[] rollingCodeByte = new byte[presetRollingCodeAddress.Count];

            for (int addressIdx = 0; addressIdx < presetRollingCodeAddress.Count; addressIdx++)
            {
                rollingCodeByte[addressIdx] = otpData[presetRollingCodeAddress[addressIdx]];
            }

            // The bytes are gathered in the order of the family's preset address list.
            // ConvertRollingCodeValue then decides how they combine into a value.
            return OtpUtils.ConvertRollingCodeValue(rollingCodeByte, otp);
        }

        /// <summary>
        /// has  ocd (on chip debug)
        /// </summary>
        /// <param name="otp">otp</param>
        /// <param name="chipData">chip buffer</param>
        /// <returns>has or dont have</returns>
        private bool CheckChipHasOcd(Otp otp, byte[] chipData)
        {
            if (otp.OcdSizeInByte == 0)
            {
                return false;
            }

            try
            {
                Tuple<bool, byte[]> ocdBinData = BinFileManager.GetOnChipDebugData(otp.Id);
                if (!ocdBinData.Item1)
                {
                    return false;
                }

                byte[] realOcdData = new byte[otp.OcdSizeInByte];
                // The OCD area in the chip buffer must match the reference on-chip-debug image
                // byte for byte. A missing reference image, or an area outside the buffer, gives
                // false.
                Buffer.BlockCopy(chipData, otp.OcdStartAddressInByte, realOcdData, 0, otp.OcdSizeInByte);
                return realOcdData.SequenceEqual(ocdBinData.Item2);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IDeviceResult ExecuteEEPROMAction(byte[] eepromData, DeviceAction deviceAction, OtpId otpId, ActionType action, IBinFile sourceBinFile)
        {
            // Progress steps are counted from 0. Download and the external-memory step each take
            // the next index in the order they run.
            USBProgressHandle progressHandle = new USBProgressHandle(Handle, DownloadStatus.Prepare);
            int totalProgress = this.GetProgressCount(action);
            int startProgress = 0;

            try
            {
                if (!DeviceExist)
                {
                    return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
                }

                // For any external-memory action, the chip in the socket must be the one the
                // caller selected. This check runs before the selected chip's body is loaded.
                if (action.HasFlag(ActionType.External_Erase) || action.HasFlag(ActionType.External_BlankCheck) ||
                    action.HasFlag(ActionType.External_Program) || action.HasFlag(ActionType.External_Verify))
                {
                    GetChipResult getOTPResult = GetOtp(OtpId.NA);
                    Otp chip = getOTPResult.Otp;
                    IDeviceResult resultStatus = CheckChipStatus(getOTPResult);

                    //if check chipstatus fail, return error code.
                    if (!resultStatus.Success)
                    {
                        return resultStatus;
                    }

                    if (chip.Id != otpId)
                    {
                        return CreateDeviceResult(MessageCode.SELECT_IC_NOT_MATCH, false);
                    }
                }

                // The chip body comes from the requested OtpId, not from the socket. It supplies
                // the chip data used for the support check, the template bin and the buffer below.
                GetChipResult otpResult = GetOtp(otpId);
                Otp chipBody = otpResult.Otp;
                IDeviceResult statusResult = CheckChipStatus(otpResult);

                //if check chipstatus fail, return error code.
                if (!statusResult.Success)
                {
                    return statusResult;
                }

                var supportResult = ChipInformationService.SupportOTPDevice(this, chipBody);

                if (!supportResult.Support)
                {
                    return supportResult.NotSupportErrorMsg(chipBody.Id);
                }

                if (!CheckDownloadInformation(chipBody))
                {
                    return CreateDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, false);
                }

                // get source bin file
                var getBinResult = OtpUtils.GetChipTemplateBin(sourceBinFile, otpId, chipBody, this);

                if (!getBinResult.Item1.Success)
                {
                    return CreateDeviceResult(getBinResult.Item1.ErrorCode, false);
                }

                IBinFile binFile = getBinResult.Item2;
                bool isTemplateBin = getBinResult.Item3;
                WriterConfigData config = new WriterConfigData(binFile, CancellationToken.None);
                config.DeviceAction = deviceAction;
                IDeviceResult result = CreateDeviceResult(MessageCode.SUCCESS, true);
      
                OptionTableResult optionTableResult = null;
                IBuffer buffer = null;

                // Without a bin file, buffer and optionTableResult stay null and are passed on
                // that way.
                if (binFile != null)
                {
                    optionTableResult = ChipOptionTableManager.GetChipOptionTable(chipBody, binFile, config, false);
                    result = GetOtpBuffer(chipBody, binFile, config, optionTableResult, out buffer);

                    if (!result.Success)
                    {
                        return result;
                    }
                }

                if ((action & ActionType.Download) == ActionType.Download)
                {
                    progressHandle.Status = DownloadStatus.Download;
                    progressHandle.Handle = new USBRangeProgressHandler(Handle, startProgress++, totalProgress);

                    result = this.Download(chipBody, buffer, progressHandle);

                    if (!result.Success)
                    {
                        return result;
                    }

                    if (config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.EEPROM)
                    {
                        //Fill the data with 0xFF for arrays not fully filled with data
                        var eepSize = (MaskRomManager.GetBody(chipBody.Id.GetDescription()) as NY8MaskRom)?.EEPROMSizeInByte ?? 0;
                        byte[] pwdBytes = Enumerable.Repeat((byte)0xFF, eepSize).ToArray();
                        System.Buffer.BlockCopy(eepromData, 0, pwdBytes, 0, eepromData.Length > eepSize ? eepSize : eepromData.Length);


                        if (!this.Command.DownloadEepromBinFile(pwdBytes, new NullProgressHandler()))
                        {
                            return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, chipBody, false);
                        }
                    }
                }
              
                if (action.HasFlag(ActionType.TurnON))
                {
                    result = TurnOn(chipBody, binFile, buffer, config, optionTableResult, false, isTemplateBin, false);

                    if (!result.Success)
                    {
                        return result;
                    }
                }

                // The chip is read again after TurnON because protection applied during turn-on
                // changes what the chip reports. The external-memory step must see that state.
                chipBody = GetOtp(OtpId.NA).Otp; // Read chipBody again in case  know-how protection
                
                if (OtpUtils.SupportExternalMemoryAction(action))
                {
                    progressHandle.Status = DownloadStatus.Write;
                    progressHandle.Handle = new USBRangeProgressHandler(Handle, startProgress++, totalProgress);

                    IOTPDeviceResult externalMemoryResult = this.StartOperation(binFile, config, chipBody, action, progressHandle);

                    if(!externalMemoryResult.Success)
                    {
                        return externalMemoryResult;
                    }
                }
        
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                // Any exception is reported as FAIL. No download flag is claimed in this method,
                // so there is nothing to release.
                return CreateDeviceResult(MessageCode.FAIL, false);
            }
        }

        public IDeviceResult ReadEEPROMData(out byte[] dumpEepromData)
        {
            dumpEepromData = new byte[0];

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            try
            {
                GetChipResult getOTPResult = GetOtp(OtpId.NA);
                Otp chip = getOTPResult.Otp;
                IDeviceResult resultStatus = CheckChipStatus(getOTPResult);

                //if check chipstatus fail, return error code.
                if (!resultStatus.Success)
                {
                    return resultStatus;
                }

                if (chip.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }


                // The EEPROM size comes from the mask-ROM table. A missing entry counts as 0,
                // which is reported as not supported.
                var eepSize = (MaskRomManager.GetBody(chip.Id.GetDescription()) as NY8MaskRom)?.EEPROMSizeInByte ?? 0;

                //Not support EEPROM
                if (eepSize == 0)
                {
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_EEPROM, false);
                }

                dumpEepromData = this.Command.UploadEepromData(eepSize);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
        }

        /// <inheritdoc/>
        internal override int ConvertTrimVdd(Otp otp, Quaneno.Bin.Core.Options.VoltageType voltage)
        {
            // Trim VDD voltages are mapped to a different set of values depending on whether the
            // device ID reads -1. Voltages not listed fall back to VDD_4_1 or VDD_4_0.
            if (this.GetDeviceID() == -1)
            {
                return voltage switch
                {
                    Quaneno.Bin.Core.Options.VoltageType.VDD_2_1 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_4_7,
                    Quaneno.Bin.Core.Options.VoltageType.VDD_4_8 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_4_1,
                    Quaneno.Bin.Core.Options.VoltageType.VDD_6_9 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_3_5,
                    Quaneno.Bin.Core.Options.VoltageType.VDD_8_0 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_3_3,
                    _ => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_4_1,
                };
            }
            else
            {
                return voltage switch
                {
                    Quaneno.Bin.Core.Options.VoltageType.VDD_2_1 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_4_7,
                    Quaneno.Bin.Core.Options.VoltageType.VDD_4_8 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_4_0,
                    Quaneno.Bin.Core.Options.VoltageType.VDD_6_9 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_3_4,
                    Quaneno.Bin.Core.Options.VoltageType.VDD_8_0 => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_3_3,
                    _ => (int)Quaneno.Bin.Core.Options.VoltageType.VDD_4_0,
                };
            }
        }

        /// <inheritdoc/>
        public IDeviceResult ExecuteInSystemPrograming(IBinFile binFile, InSystemProgramingConfigure configure)
        {
            if (!DeviceExist || Kernel == null)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            WriterConfigData config = new WriterConfigData(binFile, configure.Token);
            config.DeviceAction.ChipAction.MtpErase = true;
            // Returns true for firmware 281 and above, and for anything below 256. Versions 256 to
            // 280 are the only ones without the VDD check. The firmware version is refreshed first
            // so the answer matches the device now attached.
            config.DeviceAction.ChipAction.Program = true;
            config.DeviceAction.ChipAction.Verify = true;

            if (configure.Protect)
            {
                config.DeviceAction.ChipAction.Protect = true;
            }

            // Offline mode targets the chip named in the bin file and only downloads and turns on.
            // The programmer then runs the erase, program and verify steps itself.
            OtpId downloadOtpId = OtpManager.GetBody(binFile.Chip.OtpPN).Id;
            ActionType action = ActionType.Download | ActionType.TurnON;

            if (!configure.Offline)
            {
                // Online mode detects the chip from the socket (NA) and runs MTP erase, program
                // and verify here, plus protect when requested.
                downloadOtpId = OtpId.NA;
                action |= ActionType.Program | ActionType.Verify | ActionType.MTP_Erase;

                if (configure.Protect)
                {
                    action |= ActionType.Protect;
                }
            }

            return WriterExecute(action, downloadOtpId, binFile, config, true, configure.TotalProgress, ChipRevision.Unknown);
        }

        /// <inheritdoc/>
        internal override byte[] GenerateOptionTableData(IBinFile binFile, Otp otp, OptionTableResult optionTableResult, WriterConfigData config, bool mixedBodyMode)
        {
            // An empty option table produces no block at all, not even the header.
            if (optionTableResult.OptionInfos.Count == 0)
            {
                return new byte[0];
            }

            //決定小卡
            int chipCount = optionTableResult.OptionInfos.Count;
            int startDownloadAddress = optionTableResult.OptionStartAddress;
            int singleOptionSize = optionTableResult.OptionSize;
            byte[] rev = new byte[OptionAddressSize];

            using (MemoryStream m = new MemoryStream())
            {
                // Write option table info
                m.Write(BitConverter.GetBytes(chipCount), 0, OptionAddressSize);
                m.Write(BitConverter.GetBytes(startDownloadAddress), 0, OptionAddressSize);
                m.Write(BitConverter.GetBytes(singleOptionSize), 0, OptionAddressSize);
                m.Write(rev, 0, OptionAddressSize);

                // Each entry's option data offset starts at 0x1000 (4096) and grows by the option
                // size, matching where the option bytes are written below. For example, 3 entries
                // of 32 bytes sit at 4096, 4128 and 4160.
                int readOffset = 4096;
                bool hasMcp = false;

                foreach (var item in optionTableResult.OptionInfos)
                {
                    // Only the last entry's MCP flag survives the loop. That flag is what sets the
                    // CP probe skip bit later.
                    hasMcp = item.Key.IsMCP;

                    // Write chip id
                    byte[] chipId0 = BitConverter.GetBytes((short)item.Key.ChipId0);
                    byte[] chipId1 = BitConverter.GetBytes((short)item.Key.ChipId1);
                    m.Write(chipId0, 0, 2);
                    m.Write(chipId1, 0, 2);

                    // Write 小卡 offset
                    m.Write(BitConverter.GetBytes(readOffset), 0, OptionAddressSize);

                    // 依次很加Options的大小
                    readOffset += singleOptionSize;

                    m.Write(BitConverter.GetBytes(item.Value.OtpWithOptionChecksum), 0, OptionAddressSize);
                    // 0 marks the main body, the chip being programmed. 1 marks any other (mixed)
                    // body.
                    uint isOffline = item.Key.Id == otp.Id ? (uint)0 : (uint)1; // main body is 0, mix body is 1.
                    m.Write(BitConverter.GetBytes(isOffline), 0, OptionAddressSize); // Target == MainMcu =0 , offline=1
                }

                // EEPROM size: 3084
                if (config.DeviceAction.ExternalMemoryAction.Enable && config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.EEPROM)
                {
                    var eepromSize = (MaskRomManager.GetBody(otp.Id.GetDescription()) as NY8MaskRom)?.EEPROMSizeInByte ?? 0;
                    if (eepromSize != 0)
                    {
                        // The EEPROM size goes at the fixed offset 0xC0C (3084), only when EEPROM
                        // is the enabled external memory. Seeking past the end of the stream pads
                        // the gap with zeros.
                        m.Position = 0xC0C;
                        m.Write(BitConverter.GetBytes(eepromSize), 0, 4);
                    }
                }

                // The program-source area starts at 0xC10. With download information it holds mode
                // bytes and the CP skip table; without it, a zero int32 is written there.
                if (otp.OtpDownloadInformation is not null)
                {
                    // Program Source: 3088
                    m.Position = 0xC10;

                    if(ChipInformationService.UseMcuTrimConfig(otp))
                    {
                        // Missing options become 0. Each value is cut to one byte.
                        m.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Enter_Mode", out ulong enter) ? (long)enter : 0L));
                        m.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Program_Mode", out ulong mode) ? (long)mode : 0L));

                        // Cp skipAddress
                        byte[] skipAddressDatum = CpSkipAddressData(otp, false);
                        m.Write(skipAddressDatum, 0, skipAddressDatum.Length);

                        // MTP Parameter
                        m.Position = 0xCB4; // 3252
                        byte[] mtpParameter1 = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter1", out ulong a) ? (long)a : 0L));
                        byte[] mtpParameter2 = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter2", out ulong b) ? (long)b : 0L));
                        byte[] mtpParameter3 = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter3", out ulong c) ? (long)c : 0L));
                        m.Write(mtpParameter1, 0, 4);
                        m.Write(mtpParameter2, 0, 4);
                        m.Write(mtpParameter3, 0, 4);
                    }
                }
                else
                {
                    m.Position = 0xC10;
                    m.Write(BitConverter.GetBytes(0), 0, 4);
                }

                // Write spi quaneno flash info
                var spiFlashList = OtpUtils.GetQuanenoSpiFlash(binFile, otp);
                m.Position = 0xD00; // 3328
                // Bit 0 of the mode word: 1 means instruction download, 0 means option write. It
                // is 0 only for a quaneno SPI bin with quad mode enabled.
                int downloadMode = 1; // 下載: all instruction
                if (config.DeviceAction.ExternalMemoryAction.Enable && config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.SPIFlash)
                {
                    var getBinResult = BinFileFactory.GetSPIBuffer(binFile, out IBuffer buffer, out IBinFile otpSrouceBinFile);

                    // if spi binfile is quaneno and enable quad mode on the same time, programming mode is MTP ICSP.
                    if (getBinResult.Ok && otpSrouceBinFile.TryGetOption(OptionItem.SPI_FLASH_MODE, out Bin.Core.Option<SPIFlashModeType> option) && option.Value == SPIFlashModeType.Quad)
                    {
                        downloadMode = 0; // option write, not instruction
                    }
                }

                bool isCpProbeSkip = OtpUtils.CheckCpVersion() || hasMcp; // isCpProbeSkip = 1 => does not check CP pass bit.
                byte[] spiFlashCount = BitConverter.GetBytes((short)spiFlashList.Count);
                // Bit 1 means "skip CP probe" and bit 0 is the download mode. For example, skip
                // set with instruction download gives 0b11 = 3.
                byte[] spiDownloadMode = BitConverter.GetBytes((short)(((isCpProbeSkip ? 1 : 0) << 1) | ((downloadMode) & 1)));
                m.Write(spiFlashCount, 0, 2);
                m.Write(spiDownloadMode, 0, 2);

                foreach (var item in spiFlashList)
                {
                    // The SPI chip ID packs ID0 into the high byte and ID1 into the low byte. For
                    // example, 0xEF and 0x40 give 0xEF40, stored little-endian as an int16.
                    int chipId = (item.ID0 << 8) & 0xFF00 | (item.ID1 & 0xFF);
                    m.Write(BitConverter.GetBytes((short)chipId), 0, 2);
                    int supportQuad = item.SupportQuadMode ? 1 : 0;
                    m.Write(BitConverter.GetBytes((short)supportQuad), 0, 2);
                }

                // Write option data
                m.Position = 0x1000; // Option data always write to start address 0x1000
                
                foreach (var item in optionTableResult.OptionInfos)
                {
                    // Each OptionBytes array must hold at least singleOptionSize bytes.
                    m.Write(item.Value.OptionBytes, 0, singleOptionSize);
                }

                // 寫入CP skip address
                if (mixedBodyMode)
                {
                    OtpId accordingMixedChip = ChipInformationService.GetAccordingMixedChip(otp);

                    if (accordingMixedChip != OtpId.NA)
                    {
                        byte[] skipAddressDatum = CpSkipAddressData(OtpManager.GetBody(accordingMixedChip), true);
                        // The mixed-body CP skip table goes at 0x2000, separate from the main
                        // body's table in the program-source area.
                        m.Position = 0x2000; // Position 包含真實資料的Mix chip address
                        m.Write(skipAddressDatum, 0, skipAddressDatum.Length);
                    }
                }

                return m.ToArray();
            }
        }

        /// <summary>
        /// Clock stretch probe skip address
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="isMixBody"></param>
        /// <returns></returns>
        private byte[] CpSkipAddressData(Otp chip, bool isMixBody)
        {
            // Word-addressed chips store two bytes per address, so skip addresses are doubled into
            // byte addresses. For example, word address 0x10 becomes 0x20.
            int addressMultiple = ChipInformationService.ChipDataMode(chip) == DataMode.BYTE ? 1 : 2; // address mutiper  
            Dictionary<int, UInt16> probeIgnoreAddress = OtpUtils.GetChipProbeSkipAddress(chip);

            using (var memoryStream = new MemoryStream())
            {
                // probe skip 地址
                if (isMixBody)
                {
                    // The mixed-body table starts with 2 padding bytes. The 2-byte count then ends
                    // on a 4-byte boundary.
                    memoryStream.Write(BitConverter.GetBytes((UInt16)0), 0, 2); // padding bytes
                }

                // The count is written as 2 bytes, the low half of the int. Each entry after it is
                // 8 bytes: byte address, then value, both int32.
                memoryStream.Write(BitConverter.GetBytes(probeIgnoreAddress.Count), 0, 2);

                foreach (var address in probeIgnoreAddress)
                {
                    int realAddress = address.Key * addressMultiple;
                    memoryStream.Write(BitConverter.GetBytes(realAddress), 0, 4);
                    memoryStream.Write(BitConverter.GetBytes((int)address.Value), 0, 4);
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Generate program config
        /// </summary>
        /// <param name="downloadConfig">user all configuration</param>
        /// <param name="mixedBodyMode">is mix body</param>
        /// <param name="configDataBytes">sturcture of Config</param>
        /// <param name="clearChecksum">clear bin file checksum </param>
        /// <param name="ispMode">is ISP mode</param>
        internal override bool GenerateProgramConfig(CommonWriterDownloadConfig downloadConfig, out byte[] configDataBytes, bool mixedBodyMode, bool clearChecksum = false, bool ispMode = false)
        {
            configDataBytes = new byte[0]; // return empty array byte
            DeviceAction action = downloadConfig.DeviceAction;
            bool hasChipDownloadInfo = downloadConfig.Chip.OtpDownloadInformation is not null && ChipInformationService.UseMcuTrimConfig(downloadConfig.Chip);

            // spi flash buffer: length + checksum
            byte[] spiProgramChecksum = BitConverter.GetBytes((ulong)InvalidChecksum);
            byte[] spiProgramLength = BitConverter.GetBytes(0UL);

            if (downloadConfig.SpiBuffer is SPIProgramConfig && action.ExternalMemoryAction.Enable)
            {
                spiProgramChecksum = BitConverter.GetBytes((ulong)downloadConfig.SpiBufferChecksum);
                spiProgramLength = BitConverter.GetBytes((ulong)downloadConfig.SpiBufferLength);
            }

            // otp buffer: length + checksum
            byte[] otpBufferChecksum = BitConverter.GetBytes((ulong)InvalidChecksum);
            byte[] otpBufferLength = BitConverter.GetBytes(0UL);

            // The OTP buffer is described only when a buffer exists, its checksum is non-zero, and
            // a chip action is enabled.
            if (downloadConfig.Buffer is not null && downloadConfig.OtpBufferChecksum != 0 && action.ChipAction.Enable)
            {
                otpBufferChecksum = BitConverter.GetBytes((ulong)downloadConfig.OtpBufferChecksum);
                otpBufferLength = BitConverter.GetBytes((ulong)downloadConfig.OtpBufferLength);
            }

            // otp buufer program checksum
            byte[] otpBinChecksum = BitConverter.GetBytes(0UL);

            if (downloadConfig.BinFile is not null && downloadConfig.BinFile.Chip.ChipFamily != ChipFamily.MCU)
            {
                // The bin checksum is a hex string parsed as int32. A value above 0x7FFFFFFF
                // throws, and a negative one sign-extends when cast to ulong.
                otpBinChecksum = BitConverter.GetBytes((ulong)Convert.ToInt32(downloadConfig.BinFile.Checksum, 16));
            }

            if (clearChecksum)
            {
                // clearChecksum always wins and writes 0xFFFFFF, whatever the bin says.
                otpBinChecksum = BitConverter.GetBytes(0xFFFFFFUL);
            }

            // spi flash buffer checksum
            byte[] spiBinChecksum = BitConverter.GetBytes(0UL);

            if (downloadConfig.SpiBinFile is not null && downloadConfig.SpiBinFile.Chip.ChipFamily == ChipFamily.MCU)
            {
                spiBinChecksum = BitConverter.GetBytes((ulong)Convert.ToInt32(downloadConfig.SpiBinFile.Checksum, 16));
            }
         

            // otp trim data
            IOtpBuffer otpBuffer = downloadConfig.OtpBuffer;

            // IHRC
            var (IhrcFrequency, IhrcTrimLowerBound, IhrcTrimUpperBound) = IHRCTrimData(otpBuffer, downloadConfig.Chip);

            // ILRC
            var (IlrcFrequency, ILRCTrimLowerBound, ILRCTrimUpperBound) = ILRCTrimData(otpBuffer, downloadConfig.Chip);

            //IVRC
            var (IvrcFrequency, IvrcTrimLowerBound, IvrcTrimUpperBound, ExtraLowerBound, ExtraUpperBound) = IVRCTrimData(otpBuffer, downloadConfig.Chip, hasChipDownloadInfo);
            byte[] trimMtpCpType = MtpCpTypeData(otpBuffer, downloadConfig.Chip, hasChipDownloadInfo);
            byte[] trimMtpOptions = BitConverter.GetBytes(otpBuffer is null ? 0UL : (ulong)otpBuffer.GetTrimOption(TrimOptionItem.TrimMtpOption));
            var (trimTypeValue, trimVppValue) = TrimTypeVppData(otpBuffer, downloadConfig.Chip, hasChipDownloadInfo);
            byte[] trimVdd = BitConverter.GetBytes((ulong)ConvertTrimVdd(downloadConfig.Chip, downloadConfig.ConfigData.TrimVDD));
            byte[] writeEnable = new byte[8];
            byte[] writeLowerBond = new byte[8];
            byte[] writeUpperBond = new byte[8];
            byte[] writeBondSubValue = new byte[8];

            if (downloadConfig.EnabledWriteLimited)
            {
                // Write limit: bit 31 enables it, and the lower and upper bounds are both set to
                // the writing-times value.
                writeEnable = BitConverter.GetBytes(0x80000000UL);
                writeLowerBond = BitConverter.GetBytes((ulong)downloadConfig.WritingTimes);
                writeUpperBond = BitConverter.GetBytes((ulong)downloadConfig.WritingTimes);
                writeBondSubValue = BitConverter.GetBytes(0UL);
            }

            // 16 step rolling code
            byte[] rollingCodeEnable = new byte[8];
            byte[] insertStepValue = new byte[8];
            byte[] rollingCodeStartValue = new byte[8];
            byte[] rollingCodeStopValue = new byte[8];
            byte[] rollingCodeEndValue = new byte[8];

            // custom rolling code
            byte[] rollingCodeConfig = new byte[8];
            byte[] convertStartValueHigh = new byte[8];
            byte[] convertStartValueLow = new byte[8];
            byte[] originalStartValueHigh = new byte[8];
            byte[] originalStartValueLow = new byte[8];
            byte[] convertEndValueHigh = new byte[8];
            byte[] convertEndValueLow = new byte[8];
            byte[] addressBuffer = new byte[64];

            ConfigRollingCode configRollingCode = downloadConfig.RollingCodeConfig;

            if (configRollingCode.Enable)
            {
                // Config word layout: bit 31 enable, bit 24 repeat, bits 0 to 7 step value.
                int rollingCodeConfigValue = (int)Bit31Constant.Enable;
                rollingCodeConfigValue |= (int)configRollingCode.InsertValue.StepValue & 0x000000FF;

                int repeateType = downloadConfig.RollingCodeConfig.RepeatRollingCode ? (int)Bit24Constant.GoOnNext : (int)Bit24Constant.NotGoOnNext;
                rollingCodeConfigValue |= repeateType;
             
                if (configRollingCode.RollingCodeMode == RollingCodeMode.Preset)
                {
                    rollingCodeEnable = BitConverter.GetBytes((ulong)rollingCodeConfigValue & 0xFFFFFFFF);
                    rollingCodeStartValue = BitConverter.GetBytes(configRollingCode.InsertValue.StartValue);
                    // In preset mode the stop slot is also filled with the start value.
                    rollingCodeStopValue = BitConverter.GetBytes(configRollingCode.InsertValue.StartValue);
                    rollingCodeEndValue = BitConverter.GetBytes(configRollingCode.InsertValue.EndValue);
                }

                if (configRollingCode.RollingCodeMode == RollingCodeMode.Custom)
                {
                    // Instruction type or Byte type
                    byte instructionType = configRollingCode.CustomRollingCodeSetting.InstructionType switch
                    {
                        InstructionType.Byte => 0,
                        InstructionType.Instruction => 1,
                        _ => 255,
                    };

                    // Instruction type sits in bits 29 to 30: Byte = 0, Instruction = 0x20000000.
                    // An unknown type (255) becomes 0x60000000 after the mask.
                    rollingCodeConfigValue |= (instructionType << 29) & 0x60000000;

                    // Clock cycle
                    if (configRollingCode.CustomRollingCodeSetting.AddressData.Count != 0)
                    {
                        // Bits 26 to 28 hold the address count minus one, which allows 1 to 8
                        // addresses. For example, 3 addresses, Instruction type and step 1 give
                        // Enable | 0x20000000 | 0x08000000 | 0x01.
                        rollingCodeConfigValue |= ((configRollingCode.CustomRollingCodeSetting.AddressData.Count - 1) << 26) & 0x1C000000;
                    }

                    rollingCodeConfig = BitConverter.GetBytes((ulong)rollingCodeConfigValue & 0xFFFFFFFF);
                    // The 64-bit start and end values are split into high and low 32-bit halves,
                    // each stored in its own 8-byte slot.
                    convertStartValueHigh = BitConverter.GetBytes((ulong)(configRollingCode.InsertValue.StartValue >> 32) & 0xFFFFFFFF);
                    convertStartValueLow = BitConverter.GetBytes(configRollingCode.InsertValue.StartValue & 0xFFFFFFFF);
                    originalStartValueHigh = BitConverter.GetBytes((ulong)(configRollingCode.InsertValue.StartValue >> 32) & 0xFFFFFFFF);
                    originalStartValueLow = BitConverter.GetBytes(configRollingCode.InsertValue.StartValue & 0xFFFFFFFF);
                    convertEndValueHigh = BitConverter.GetBytes((ulong)(configRollingCode.InsertValue.EndValue >> 32) & 0xFFFFFFFF);
                    convertEndValueLow = BitConverter.GetBytes(configRollingCode.InsertValue.EndValue & 0xFFFFFFFF);

                    int idx = 0;

                    // The address buffer holds 8 slots of 8 bytes. A ninth address makes BlockCopy
                    // throw, which ends up at the catch of the caller building the config.
                    foreach (int bitAccessAddress in configRollingCode.CustomRollingCodeSetting.AddressData)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes((ulong)bitAccessAddress), 0, addressBuffer, 8 * idx, 8);
                        idx++;
                    }
                }
            }

            byte[] name = ChipNameData(downloadConfig.Chip, action);

            // Enforce
            byte[] enforceProgram = new byte[8];

            if (downloadConfig.EnabledEnforceProgram)
            {
                enforceProgram = BitConverter.GetBytes((ulong)Bit31Constant.Enable);
            }

            long releaseMode = downloadConfig.ConfigData.ReleaseMode ? (long)Bit31Constant.Enable : 0;
            // ISP verify uses bit 63 of the same 8-byte field that holds the release-mode bit.
            ulong ispVerifyMode = ispMode ? 0x8000000000000000UL : 0UL;
            byte[] confige = BitConverter.GetBytes((ulong)releaseMode | ispVerifyMode);
            byte[] skipRollingCodeVerify = configRollingCode.Enable && configRollingCode.SkipRollingCodeVerify ? BitConverter.GetBytes((ulong)Bit31Constant.Enable) : BitConverter.GetBytes(0UL);
            byte[] decBuffer = new byte[8]; // Fill bytes

            int useMixedBody = mixedBodyMode ? 128 : 0;
            // The low byte is 0x80 in mixed-body mode and 0 otherwise, with the upper 24 bits of
            // the low word set. This gives 0xFFFFFF80 or 0xFFFFFF00.
            byte[] enableMixedBody = BitConverter.GetBytes(0xFFFFFF00UL | (ulong)useMixedBody);

            byte[] mixedTrimBuffer = new byte[0];

            if (mixedBodyMode)
            {
                OtpId mixedOtp = ChipInformationService.GetAccordingMixedChip(downloadConfig.Chip);

                if (mixedOtp != OtpId.NA)
                {
                    // In mixed-body mode, a failure to build the mixed chip's buffer aborts config
                    // generation. configDataBytes is then left empty.
                    var result = BinFileFactory.GetBuffer(OtpManager.GetBody(mixedOtp), downloadConfig.BinFile, downloadConfig.ConfigData, out IBuffer buffer);

                    if (!result.Ok)
                    {
                        return false;
                    }

                    mixedTrimBuffer = MixedBodyProgramConfig(buffer as IOtpBuffer, OtpManager.GetBody(mixedOtp), action);
                }
            }
 
            // 寫入小卡Option內容: MCUW 4K
            // Writing Times
            WritingTimesInfo.GenerateWritingTimesInfo(downloadConfig.WritingTimesInfo, out byte[] optionData);

            // 產生Writer config data
            using (MemoryStream writerConfig = new MemoryStream())
            {
                try
                {
                    // Section 1 is a run of 8-byte fields starting at 0. The programmer reads them
                    // by offset, so order and width must stay fixed. The enforce field ends at 328
                    // (0x148).
                    writerConfig.Write(spiProgramChecksum, 0, 8);
                    writerConfig.Write(spiProgramLength, 0, 8);
                    writerConfig.Write(otpBufferChecksum, 0, 8);
                    writerConfig.Write(otpBufferLength, 0, 8);

                    writerConfig.Write(otpBinChecksum, 0, 8);
                    writerConfig.Write(spiBinChecksum, 0, 8);
                    writerConfig.Write(IhrcFrequency, 0, 8);
                    writerConfig.Write(IhrcTrimLowerBound, 0, 8);
                    writerConfig.Write(IhrcTrimUpperBound, 0, 8);
                    writerConfig.Write(IlrcFrequency, 0, 8);
                    writerConfig.Write(ILRCTrimLowerBound, 0, 8);
                    writerConfig.Write(ILRCTrimUpperBound, 0, 8);
                    writerConfig.Write(trimMtpOptions, 0, 8);
                    writerConfig.Write(trimTypeValue, 0, 8);
                    writerConfig.Write(trimVppValue, 0, 8);
                    writerConfig.Write(trimVdd, 0, 8);

                    // writing limit
                    writerConfig.Write(writeEnable, 0, 8);
                    writerConfig.Write(writeLowerBond, 0, 8);
                    writerConfig.Write(writeUpperBond, 0, 8);
                    writerConfig.Write(writeBondSubValue, 0, 8);

                    // 16Step
                    writerConfig.Write(rollingCodeEnable, 0, 8);
                    writerConfig.Write(rollingCodeStartValue, 0, 8);
                    writerConfig.Write(rollingCodeStopValue, 0, 8);
                    writerConfig.Write(rollingCodeEndValue, 0, 8);

                    // Custom rolling code
                    writerConfig.Write(rollingCodeConfig, 0, 8);
                    writerConfig.Write(convertStartValueHigh, 0, 8);
                    writerConfig.Write(convertStartValueLow, 0, 8);
                    writerConfig.Write(originalStartValueHigh, 0, 8);
                    writerConfig.Write(originalStartValueLow, 0, 8);
                    writerConfig.Write(convertEndValueHigh, 0, 8);
                    writerConfig.Write(convertEndValueLow, 0, 8);
                    writerConfig.Write(addressBuffer, 0, 64);

                    writerConfig.Write(name, 0, 8);
                    writerConfig.Write(enforceProgram, 0, 8);

                    // sect 2
                    writerConfig.Position = 0x150;

                    writerConfig.Write(decBuffer, 0, 8);
                    writerConfig.Write(IvrcFrequency, 0, 8);
                    writerConfig.Write(IvrcTrimLowerBound, 0, 8);
                    writerConfig.Write(IvrcTrimUpperBound, 0, 8);
                    writerConfig.Write(trimMtpCpType, 0, 8);
                    writerConfig.Write(confige, 0, 8);
                    writerConfig.Write(skipRollingCodeVerify, 0, 8);
                    writerConfig.Write(ExtraLowerBound, 0, 8);
                    writerConfig.Write(ExtraUpperBound, 0, 8);
                    writerConfig.Write(enableMixedBody, 0, 8);

                    //  sect 147 , MCU size is 8k
                    byte[] infoChecksum = new byte[8];
                    // These byte offsets are left out of the info checksum. At this point 208
                    // holds trim type and 408 holds the mixed-body flag.
                    List<int> ignoreAddress = new List<int>()
                    {
                        136, // IHRC_TRIM_HOT_temp
                        168, // ILRC_TRIM_HOT_temp
                        200, // IVRC_TRIM_HOT_temp
                        208, // trim_type
                        408, // write_enable
                    };

                    // The checksum covers bytes 0 to 415 with the 0x148 slot still zero. It is
                    // computed before the mixed trim data and option data are added, so those are
                    // not covered.
                    byte[] checksum = BitConverter.GetBytes(ProgramInfoChecksum(writerConfig.ToArray(), ignoreAddress));
                    Buffer.BlockCopy(checksum, 0, infoChecksum, 0, checksum.Length);
                    writerConfig.Position = 0x148; // add sect 147
                    writerConfig.Write(infoChecksum, 0, 8);

                    // add mixed trim  ,  MCU size is 8k
                    if (mixedBodyMode)
                    {
                        // Mixed-body trim data goes at 0x1000. It must end before
                        // SwUseStartAddress.
                        writerConfig.Position = 0x1000;
                        writerConfig.Write(mixedTrimBuffer, 0, mixedTrimBuffer.Length);
                    }

                    writerConfig.Position = SwUseStartAddress;
                    writerConfig.Write(optionData, 0, optionData.Length);

                    configDataBytes = writerConfig.ToArray();
                    return true;
                }
                catch
                {
                    // On an exception the stream is closed, the method returns false, and
                    // configDataBytes stays empty.
                    writerConfig.Close();
                }
                finally
                {
                    writerConfig.Close();
                }

                return false;
            }
        }

        /// <summary>
        /// 取得IHRC資料
        /// </summary>
        /// <param name="otpBuffer">otp buffer</param>
        /// <param name="chip">chip body</param>
        /// <returns></returns>
        private (byte[] frecuency, byte[] upperBound, byte[] lowerBound) IHRCTrimData(IOtpBuffer otpBuffer, Otp chip)
        {
            int frequency = 0;
            int trimUpper = 0;
            int trimLower = 0;
            int trimTolitenceUpper = 0;
            int trimTolitenceLower = 0;

            if (otpBuffer is not null)
            {
                int additionalValue = OtpUtils.GetExtraVerifyTrimTolerance(chip);
                double trimTolerance = OtpUtils.GetTrimToleranceHighFrequency(otpBuffer, chip);

                double freq = otpBuffer.GetTrimFrequency(TrimType.IHRC)?.Frequency ?? 0;

                // The frequency is rounded to a whole number. Both bound fields pack two int32
                // values: the plain tolerance bound in the low half and the bound widened by the
                // extra verify tolerance in the high half.
                frequency = (int)Math.Round(freq, 0);
                trimUpper = SmartWriterBase.GetTrimUpperBond(freq, trimTolerance);
                trimLower = SmartWriterBase.GetTrimLowerBond(freq, trimTolerance);
                trimTolitenceUpper = SmartWriterBase.GetTrimUpperBond(freq, trimTolerance + additionalValue);
                trimTolitenceLower = SmartWriterBase.GetTrimLowerBond(freq, trimTolerance + additionalValue);
            }

            byte[] frecuency = BitConverter.GetBytes((UInt64)frequency);
            byte[] upperBound = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimUpper), 0, upperBound, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimTolitenceUpper), 0, upperBound, 4, 4);
            byte[] lowerBound = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimLower), 0, lowerBound, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimTolitenceLower), 0, lowerBound, 4, 4);

            return (frecuency, upperBound, lowerBound);
        }

        /// <summary>
        /// 取得ILRC資料
        /// </summary>
        /// <param name="otpBuffer">otp buffer</param>
        /// <param name="chip">chip body</param>
        /// <returns></returns>
        private (byte[] frecuency, byte[] upperBound, byte[] lowerBound) ILRCTrimData(IOtpBuffer otpBuffer, Otp chip)
        {
            int frequency = 0;
            int trimUpper = 0;
            int trimLower = 0;
            int trimTolitenceUpper = 0;
            int trimTolitenceLower = 0;

            if (otpBuffer is not null)
            {
                int additionalValue = OtpUtils.GetExtraVerifyTrimTolerance(chip);

                double trimTolerance = OtpUtils.GetTrimToleranceLowFrequency(otpBuffer, chip);

                double freq = otpBuffer.GetTrimFrequency(TrimType.ILRC)?.Frequency ?? 0;

                frequency = (int)Math.Round(freq, 0);
                trimUpper = SmartWriterBase.GetTrimUpperBond(freq, trimTolerance);
                trimLower = SmartWriterBase.GetTrimLowerBond(freq, trimTolerance);
                trimTolitenceUpper = SmartWriterBase.GetTrimUpperBond(freq, trimTolerance + additionalValue);
                trimTolitenceLower = SmartWriterBase.GetTrimLowerBond(freq, trimTolerance + additionalValue);
            }

            byte[] frecuency = BitConverter.GetBytes((UInt64)frequency);
            byte[] upperBound = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimUpper), 0, upperBound, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimTolitenceUpper), 0, upperBound, 4, 4);
            byte[] lowerBound = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimLower), 0, lowerBound, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)trimTolitenceLower), 0, lowerBound, 4, 4);

            return (frecuency, upperBound, lowerBound);
        }

        /// <summary>
        /// 取得IVRC資料
        /// </summary>
        /// <param name="otpBuffer">otp buffer</param>
        /// <param name="chip">chip body</param>
        /// <param name="hasChipDownloadInfo">the chip is config, can't use 0 represent value</param>
        /// <returns></returns>
        private (byte[] frecuency, byte[] upperBound, byte[] lowerBound, byte[] extraUpperLimit, byte[] extraLowerLimit) IVRCTrimData(IOtpBuffer otpBuffer, Otp chip, bool hasChipDownloadInfo)
        {
            int frequency = 0;
            int trimUpper = 0;
            int trimLower = 0;
            int mtpKnowledge = 0;
            int trimTolitenceUpper = 0;
            int trimTolitenceLower = 0;
            int extraLowerLimit = 0;
            int extraUpperLimit = 0;

            if (otpBuffer is not null)
            {
                int additionalValue = OtpUtils.GetExtraVerifyTrimTolerance(chip);
                // IVRC takes its tolerance straight from the buffer's IVRC trim entry. IHRC and
                // ILRC use the OtpUtils tolerance helpers instead.
                double trimTolerance = otpBuffer.GetTrimFrequency(TrimType.IVRC)?.Tolerance ?? 0;
                double freq = otpBuffer.GetTrimFrequency(TrimType.IVRC)?.Frequency ?? 0;
  
                frequency = (int)Math.Round(freq, 0);
                trimUpper = SmartWriterBase.GetTrimUpperBond(freq, trimTolerance);
                trimLower = SmartWriterBase.GetTrimLowerBond(freq, trimTolerance);
                trimTolitenceUpper = SmartWriterBase.GetTrimUpperBond(freq, trimTolerance + additionalValue);
                trimTolitenceLower = SmartWriterBase.GetTrimLowerBond(freq, trimTolerance + additionalValue);

                if (hasChipDownloadInfo)
                {
                    // With download information, the MTPFR value and its tolerance give a second
                    // bound pair. A missing option leaves the value 0. The bound from
                    // GetTrimUpperBond is stored in extraLowerLimit, and the bound from
                    // GetTrimLowerBond in extraUpperLimit.
                    chip.OtpDownloadInformation.TryGetOption("MTPFR", out ulong origialMtpKnowledge);
                    chip.TryGetTrimTolerance(TrimType.MTPFR, out double tol);
                    mtpKnowledge = (int)origialMtpKnowledge;
                    extraLowerLimit = SmartWriterBase.GetTrimUpperBond(mtpKnowledge, tol);
                    extraUpperLimit = SmartWriterBase.GetTrimLowerBond(mtpKnowledge, tol);
                }
            }

            byte[] frecuency = new byte[8];
            // Frequency field: the IVRC frequency in the low 4 bytes and the MTPFR value in the
            // high 4 bytes.
            Buffer.BlockCopy(BitConverter.GetBytes((uint)frequency), 0, frecuency, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)mtpKnowledge), 0, frecuency, 4, 4);
     
            byte[] upperBound = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)trimUpper), 0, upperBound, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)extraLowerLimit), 0, upperBound, 4, 4);
     
            byte[] lowerBound = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)trimLower), 0, lowerBound, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)extraUpperLimit), 0, lowerBound, 4, 4);

            // The widened IVRC bounds go out as whole 8-byte fields, separate from the packed
            // bound fields.
            byte[] extraUpper = BitConverter.GetBytes((ulong)trimTolitenceUpper);
            byte[] extraLower = BitConverter.GetBytes((ulong)trimTolitenceLower);

            return (frecuency, upperBound, lowerBound, extraUpper, extraLower);
        }

        /// <summary>
        /// 取得IVRC Type和Vpp資料
        /// </summary>
        /// <param name="otpBuffer">otp buffer</param>
        /// <param name="chip">chip body</param>
        /// <param name="hasChipDownloadInfo">the chip is config, can't use 0 represent value</param>
        /// <returns></returns>
        private (byte[] TrimTypeValue, byte[] TrimVppValue) TrimTypeVppData(IOtpBuffer otpBuffer, Otp chip, bool hasChipDownloadInfo)
        {
            byte[] trimType = BitConverter.GetBytes(0UL);
            byte[] trimVpp = BitConverter.GetBytes(69UL); // 6.9V

            // 讀取Chip內設定的信息
            if (hasChipDownloadInfo)
            {
                // Version 2
                IOtpDownloadInformation info = chip.OtpDownloadInformation;
                info.TryGetOption("TRIM_COMMAND_BIT", out ulong trimCommandBit);

                // 寫入IHRC
                info.TryGetOption("IHRC_TRIM", out IOtpOption ihrcTrimOption); // SDK config: trim type do not work
                info.TryGetOption("IHRC_Special", out ulong ihrcSpecial);

                // 寫入ILRC
                info.TryGetOption("ILRC_TRIM_TYPE", out ulong ilrcTrimType); // SDK config: use
                info.TryGetOption("ILRC_TRIM", out IOtpOption ilrcTrimOption);
                info.TryGetOption("ILRC_Special", out ulong ilrcSpecial);

                // 寫入IVRC
                info.TryGetOption("VHRC_TRIM", out IOtpOption vhrcTrimOption);
                info.TryGetOption("IVRC_Special", out ulong ivrcSpecial);

                // 寫入特殊配置
                info.TryGetOption("MTPFR_number", out ulong mtpfrNumber);
                info.TryGetOption("MTPFR_type", out ulong mtpfrType);

                // Trim type is 8 bytes with a pair per oscillator: even bytes hold the command bit
                // OR the trim type, odd bytes hold the option length OR the special flags. The
                // order is IHRC, ILRC, IVRC, then MTPFR number and type.
                byte trimCommandBitFixVersion = SmartWriterBase.ConvertTrimCommandBit((byte)trimCommandBit);
                trimType[0] = (byte)(trimCommandBitFixVersion | otpBuffer.GetTrimOption(TrimOptionItem.IhrcTrimType));
                trimType[1] = (byte)(ihrcTrimOption.Length | ihrcSpecial);
                trimType[2] = (byte)(trimCommandBitFixVersion | ilrcTrimType);
                trimType[3] = (byte)(ilrcTrimOption.Length | ilrcSpecial);
                trimType[4] = (byte)(trimCommandBitFixVersion | otpBuffer.GetTrimOption(TrimOptionItem.IvrcTrimType));
                // A missing VHRC_TRIM option leaves byte 5 at 0. The IHRC and ILRC options must be
                // present, because their Length is read without a check.
                trimType[5] = vhrcTrimOption is not null ? (byte)(vhrcTrimOption.Length | ivrcSpecial) : (byte)0;
                trimType[6] = (byte)(trimCommandBitFixVersion | mtpfrNumber);
                trimType[7] = (byte)mtpfrType;

                // VPP keeps the 69 default unless the chip's download information provides a
                // high-voltage setting.
                if (info.TryGetOption("Program_High_Voltage_setting", out ulong vpp))
                {
                    trimVpp = BitConverter.GetBytes(vpp);
                }
            }
            else if (otpBuffer is not null)
            {// 在64MCUW PC SDK範例程式Trim type存在0x00，實際上Buffer存在著0x20
                //BitConverter.GetBytes(0x00) -> 00 00 00 00
                trimType = BitConverter.GetBytes((ulong)otpBuffer.GetTrimOption(TrimOptionItem.IhrcTrimType));
            }

            //BitConverter.GetBytes(0x20) -> 20 00 00 00
            return (trimType, trimVpp);
        }

        private byte[] MtpCpTypeData(IOtpBuffer otpBuffer, Otp chip, bool hasChipDownloadInfo)
        {
            byte[] mtpCpType = BitConverter.GetBytes(0UL);

            // 讀取Chip內設定的信息
            if (otpBuffer is not null)
            {
                // The CP type is written only when both a buffer and download information exist.
                // In every other case it is 0.
                if (hasChipDownloadInfo)
                {
                    if (chip.OtpDownloadInformation.TryGetOption("MTP_CP_Type", out ulong cpType))
                    {
                        mtpCpType = BitConverter.GetBytes(cpType);
                    }
                }
            }

            return mtpCpType;
        }

        /// <summary>
        /// chip infomation(name,tolerance...)
        /// </summary>
        /// <param name="chip">chip</param>
        /// <param name="action">description of device action</param>
        /// <returns>chip infomation</returns>
        private byte[] ChipNameData(Otp chip, DeviceAction action)
        {
            byte[] name = new byte[8];

            string nameBuffer = ConvertChipName(chip, action);
            
            // The name is built as two 4-character halves, swapped and then fully reversed. For
            // example, "ABCDEFGH" first becomes "EFGHABCD", then "DCBAHGFE". Each half comes out
            // reversed, in original half order.
            byte[] reverseData = new byte[nameBuffer.Length];

            // Reading length/2 characters from index 4 assumes the name is 8 characters. A
            // different length either throws or leaves out characters.
            System.Text.Encoding.ASCII.GetBytes(nameBuffer, 0, (nameBuffer.Length / 2), reverseData, 4); // offset +4
            System.Text.Encoding.ASCII.GetBytes(nameBuffer, 4, (nameBuffer.Length / 2), reverseData, 0);

            Array.Reverse(reverseData, 0, reverseData.Length);

            for (int i = 0; i < 8; i++)
            {
                name[i] = reverseData[i];
            }

            return name;
        }

        /// <summary>
        /// Mixed-body trim block: the same trim helpers run for the mixed chip. Their 8-byte fields
        /// are written in a fixed order that differs from section 1, and the IVRC group comes after
        /// the name.
        /// </summary>
        private byte[] MixedBodyProgramConfig(IOtpBuffer otpBuffer, Otp mixedChip, DeviceAction deviceAction)
        {
            // IHRC
            var (IhrcFrequency, IhrcTrimLowerBound, IhrcTrimUpperBound) = IHRCTrimData(otpBuffer, mixedChip);

            // ILRC
            var (IlrcFrequency, ILRCTrimLowerBound, ILRCTrimUpperBound) = ILRCTrimData(otpBuffer, mixedChip);

            //IVRC
            bool hasChipDownloadInfo = mixedChip.OtpDownloadInformation is not null && ChipInformationService.UseMcuTrimConfig(mixedChip);
            var (IvrcFrequency, IvrcTrimLowerBound, IVRCTrimUpperBound, ExtraLowerBound, ExtraUpperBound) = IVRCTrimData(otpBuffer, mixedChip, hasChipDownloadInfo);

            //MTP_CP_Type
            byte[] trimMtpCpType = MtpCpTypeData(otpBuffer, mixedChip, hasChipDownloadInfo);

            // trim command type / program high voltage
            var (trimTypeValue, trimVpp) = TrimTypeVppData(otpBuffer, mixedChip, hasChipDownloadInfo);

            // chip name
            byte[] name = ChipNameData(mixedChip, deviceAction);

            // write mixed trim data
            MemoryStream m = new MemoryStream();

            try
            {
                m.Write(IhrcFrequency, 0, 8);
                m.Write(IhrcTrimLowerBound, 0, 8);
                m.Write(IhrcTrimUpperBound, 0, 8);

                m.Write(IlrcFrequency, 0, 8);
                m.Write(ILRCTrimLowerBound, 0, 8);
                m.Write(ILRCTrimUpperBound, 0, 8);

                m.Write(trimTypeValue, 0, 8);
                m.Write(trimVpp, 0, 8);
                m.Write(name, 0, 8);

                m.Write(IvrcFrequency, 0, 8);
                m.Write(IvrcTrimLowerBound, 0, 8);
                m.Write(IVRCTrimUpperBound, 0, 8);
                m.Write(trimMtpCpType, 0, 8);
                m.Write(ExtraLowerBound, 0, 8);
                m.Write(ExtraUpperBound, 0, 8);

                return m.ToArray();
            }
            catch
            {
                // Any write failure yields an empty block, so no mixed trim data is written for
                // this chip.
                m.Close();
                return new byte[0];
            }
            finally
            {
                m.Close();
            }
        }
    }
}
