/*
 * Reads a RIFF-based bin file and checks that it is one this reader can use. It reads the info and
 * reader version limit chunks, loads the EV, OTP, SPI and EEPROM data chunks, verifies the code
 * and license checksums, and then calls the subclass hooks that build information and options.
 * Init runs ReadBinFileInfo before ReadBinFileOtherInfo, because the second one reads flags and
 * checksums from the BinFileInfo that the first one sets. Chunks are looked up by the description
 * of each BinFileChunkId, so a plain chunk and its _Encrypt variant fill the same property.
 * Decrypt records how decryption changes byte sums, so that ReadFileChecksum can report the sum of
 * the file as stored.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;


namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Subclasses supply Frequency, InitializationInformation and AnalysisAllOption, and may
    /// override the register maps. The protected helpers below add their results to the Option
    /// collection of BinFile when it is a BaseViewBinFile.
    /// </summary>
    internal abstract class BinFileReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// 頻率
        /// </summary>
        protected abstract double Frequency { get; }

        /// <summary>
        /// bin檔
        /// </summary>
        internal IBinFile BinFile { get; set; }

        /// <summary>
        /// 檢視用bin檔
        /// </summary>
        protected BaseViewBinFile BaseViewBinFile => BinFile as BaseViewBinFile;

        /// <summary>
        /// bin檔資訊
        /// </summary>
        internal BinFileInfo BinFileInfo { get; private set; }

        /// <summary>
        /// EV資料
        /// </summary>
        internal byte[] EvData { get; private set; }

        /// <summary>
        /// OTP資料
        /// </summary>
        internal byte[] OtpData { get; private set; }

        /// <summary>
        /// SPI資料
        /// </summary>
        internal byte[] SPIData { get; private set; }

        /// <summary>
        /// EEPROM資料
        /// </summary>
        internal byte[] EEPROMData { get; private set; }

        /// <summary>
        /// 限制資訊
        /// </summary>
        public BinFileLimitInfo LimitInfo { get; private set; }

        /// <summary>
        /// 授權資訊
        /// </summary>
        public LicenseInformation LicenseInfo { get; private set; }

        /// <summary>
        /// One instance is created per reader, and every format failure below throws this same
        /// object.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno bin file format.");
        /// <summary>
        /// 工具版本限制
        /// </summary>
        protected Dictionary<string, ProductVersion> ToolVersionLimit { get; } = new Dictionary<string, ProductVersion>();

        #region 方法
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        protected BinFileReader(string filePath) : base(filePath) { }

        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="stream">資料流</param>
        /// <param name="releaseStream">是否釋放資料流</param>
        protected BinFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }
        #endregion

        #region Function
        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Init()
        {
            // ReadBinFileInfo must run first: ReadBinFileOtherInfo dereferences BinFileInfo for
            // Limit, License and the checksum fields, and ReadBinFileInfo throws when BinFileInfo
            // was not found.
            ReadBinFileInfo();
            ReadBinFileOtherInfo();
        }

        /// <summary>
        /// 資訊初始化
        /// </summary>
        protected abstract void InitializationInformation();

        /// <summary>
        /// 分析所有選項
        /// </summary>
        protected abstract void AnalysisAllOption();

        /// <summary>
        /// 讀取器預設版本
        /// </summary>
        internal ulong ReaderDefaultVersion => 10;

        /// <summary>
        /// 一般性讀取
        /// </summary>
        protected void ReadBinFileInfo()
        {
            // Starts at 0, so a file with no limit chunk passes the version check against
            // ReaderDefaultVersion.
            ulong readerMaxVersion = 0;

            // Walks every enum value and skips ids whose chunk is absent, so the order of chunks
            // in the file does not matter here.
            foreach (BinFileChunkId chunkId in Enum.GetValues(typeof(BinFileChunkId)))
            {
                RiffChunk chunk;
                if (!Chunks.TryGetChunk(chunkId.GetDescription(), out chunk))
                    continue;

                switch (chunkId)
                {
                    case BinFileChunkId.Info:
                    case BinFileChunkId.Info_Encrypt:
                        // If both Info and Info_Encrypt are present, the one later in enum order
                        // overwrites BinFileInfo.
                        BinFileInfo = new QuanenoRiffBinFileInfo(BinaryReader, chunk).BinFileInfo;
                        break;

                    case BinFileChunkId.BinFileReaderVersionLimit:
                        // 之前用來讀取EventQueue, 目前以OtpData來讀取 -> 判斷限制版本
                    case BinFileChunkId.BinFileReaderVersionLimit_Encrypt:

                        // Both reader version limit chunks (plain and encrypted) are read as a limit
                        // version. A file whose limit exceeds ReaderDefaultVersion (10), for
                        // example 11, is rejected with BIN_FILE_NEW.
                        ulong version = new QuanenoRiffBinFileReaderLimitInfo(BinaryReader, chunk).LimitVersion;
                        if (version > readerMaxVersion)
                            readerMaxVersion = version;
                        break;
                }
            }

            // Both the missing-info case and the version check run only after the loop, so every
            // limit chunk has been seen before the decision.
            if (BinFileInfo == null)
                // 拋出錯誤
                throw ErrorMessageException;

            // 版本限制檢查
            if (ReaderDefaultVersion < readerMaxVersion)
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_NEW);
        }

        /// <summary>
        /// 讀取bin檔其他資訊
        /// </summary>
        protected void ReadBinFileOtherInfo()
        {
            // ＊＊＊＊為了處理沒有EventData的ISD19XL
            foreach (BinFileChunkId chunkId in Enum.GetValues(typeof(BinFileChunkId)))
            {
                RiffChunk chunk;
                if (!Chunks.TryGetChunk(chunkId.GetDescription(), out chunk))
                    continue;

                switch (chunkId)
                {
                    case BinFileChunkId.EvData:
                    case BinFileChunkId.EvData_Encrypt:
                        // Each data property keeps the bytes of the last matching chunk found in
                        // enum order, and stays null when neither variant exists.
                        EvData = GetChunkData(chunk);
                        break;

                    case BinFileChunkId.OtpData:
                    case BinFileChunkId.OtpData_Encrypt:
                        OtpData = GetChunkData(chunk);
                        break;

                    case BinFileChunkId.SPIData:
                    case BinFileChunkId.SPIData_Encrypt:
                        SPIData = GetChunkData(chunk);
                        break;

                    case BinFileChunkId.EEPROMData:
                    case BinFileChunkId.EEPROMData_Encrypt:
                        EEPROMData = GetChunkData(chunk);
                        break;
                }
            }

            // EV data is required. OTP, SPI and EEPROM data may be missing.
            if (EvData == null)
                throw ErrorMessageException;

            // 驗證checksum
            if (!VerifyCheaksum)
                throw ErrorMessageException;

            // 檔案中有Limit
            if (BinFileInfo.Limit)
            {
                RiffChunk limitChunk;
                // The Limit flag in BinFileInfo makes the Limit chunk mandatory; when the flag is
                // false, LimitInfo stays null.
                if (Chunks.TryGetChunk(BinFileChunkId.Limit.GetDescription(), out limitChunk))
                    LimitInfo = new QuanenoRiffBinFileLimitInfo(BinaryReader, limitChunk).BinFileLimitInfo;
                else
                    // 拋出錯誤
                    throw ErrorMessageException;
            }

            // 檔案中有License
            string checkSum = string.Empty;
            if (BinFileInfo.License)
            {
                RiffChunk licenseChunk;
                // Only the encrypted license chunk id is looked up here.
                if (Chunks.TryGetChunk(BinFileChunkId.License_Encrypt.GetDescription(), out licenseChunk))
                {
                    // 算出校驗碼, 暫存目前資料流位置
                    long tempPosition = BinaryReader.BaseStream.Position;
                    // The checksum is taken from the bytes at the chunk's stream position, before
                    // ReadChunk is called on it. The saved position is put back afterwards, so
                    // later reads carry on where they were.
                    BinaryReader.BaseStream.Position = licenseChunk.StreamPosition;
                    // The byte sum is masked to 24 bits and shown as six hex digits, for example a
                    // sum of 0x1000005 gives "000005".
                    checkSum = string.Format("{0:X6}", BinaryReader.ReadBytes(licenseChunk.Length).Aggregate<byte, ulong>(0, (current, data) => current + data) & 0xFFFFFF);
                    BinaryReader.BaseStream.Position = tempPosition;

                    // ReadChunk is only called when the chunk is not already marked EndChunk, and
                    // it is called before the license parser reads the chunk.
                    if (licenseChunk.EndChunk == false)
                        ReadChunk(licenseChunk);

                    LicenseInfo = new QuanenoRiffBinFileLicenseInfo(BinaryReader, licenseChunk).BinFileLicenseInfo;
                }
                else
                    // 拋出錯誤
                    throw ErrorMessageException;
            }

            // The check runs when a license is flagged or the stored license checksum is not
            // "000000". If the checksum is set but License is false, checkSum is still empty, so
            // the comparison fails and the file is rejected.
            if (BinFileInfo.License || BinFileInfo.LicenseChecksum != string.Format("{0:X6}", 0))
            {
                if (checkSum != BinFileInfo.LicenseChecksum)
                    // 拋出錯誤
                    throw ErrorMessageException;
            }

            // InitializationInformation runs before AnalysisAllOption, so option analysis can rely
            // on the information it sets up.
            try
            {
                // 初始化資訊
                InitializationInformation();

                // 解析Options
                AnalysisAllOption();
            }
            catch (FaultException<BinFileErrorCode> ex)
            {
                // Error codes from the hooks are passed on with the same code in a new exception.
                // Any other exception from the hooks becomes the generic format error.
                throw new FaultException<BinFileErrorCode>(ex.Code);
            }
            catch
            {
                // ＊＊＊＊為了處理沒有EventData的ISD19XL : 解析Options有問題 -> 視為之後在開發的版本
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="chunk">資料塊</param>
        /// <param name="buffer">資料</param>
        protected override void Decrypt(RiffChunk chunk, byte[] buffer)
        {
            // The sum is taken before decrypting, because the buffer is changed in place.
            long storedSum = buffer.Sum(data => (long)data);

            // 過濾不需要解密的資料
            if (new BinFileChunkId[]{ BinFileChunkId.EvData, BinFileChunkId.EvData_Encrypt, BinFileChunkId.OtpData, 
                                      BinFileChunkId.OtpData_Encrypt, BinFileChunkId.SPIData, BinFileChunkId.SPIData_Encrypt,
                                      BinFileChunkId.EEPROMData, BinFileChunkId.EEPROMData_Encrypt}
                                      .Any(chunkid => chunkid.GetDescription() == chunk.IdentifierAsString))
            {
                // 版本二以上
                if (Info.EncryptVer > 1)
                    // 解密
                    Cryptor.Decrypt(buffer, new Quaneno.Core.Version(Info.Version.MajorNumber, Info.Version.MinorNumber, 0, 0));
                else
                    // 解密
                    base.Decrypt(chunk, buffer);
            }
            else
                // 解密
                base.Decrypt(chunk, buffer);

            // The chunk is written back decrypted over the stored bytes, so the change in their
            // sum is kept for ReadFileChecksum.
            _decryptedSumChange += storedSum - buffer.Sum(data => (long)data);
        }

        /// <summary>
        /// Sum of the stored bytes minus the sum of the same bytes decrypted, over every chunk
        /// decrypted in place so far.
        /// </summary>
        private long _decryptedSumChange;

        /// <summary>
        /// 讀取檔案校驗碼: adds the File Checksum option, the low 24 bits of the byte sum of the
        /// file as stored, in six hex digits.
        /// </summary>
        protected void ReadFileChecksum()
        {
            // The stream position is saved and restored, so this can run in the middle of other
            // reads.
            Stream stream = BinaryReader.BaseStream;
            long position = stream.Position;
            // The whole stream from offset 0 is summed byte by byte, not only the data chunks.
            stream.Position = 0;
            // The in-memory copy holds the decrypted chunks; adding the kept change restores the
            // sum of the file as stored.
            long sum = _decryptedSumChange;
            int data;
            while ((data = stream.ReadByte()) >= 0)
                sum += data;
            stream.Position = position;

            // For example, a stored byte sum of 0x2000010 is masked to 0x000010 and shown as
            // "000010".
            uint checksum = (uint)(sum & 0xFFFFFF);
            BaseViewBinFile?.Option.Add(OptionItem.FileChecksum, string.Format("{0:X6}", checksum), checksum);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialization()
        {
            // Clears the parsed state so that a new read does not see values from an earlier file.
            BinFile = null;
            BinFileInfo = null;
            // 重新初始化設定
            EvData = OtpData = null;
        }

        #region property
        /// <summary>
        /// 驗證檔案的checksum
        /// </summary>
        private bool VerifyCheaksum
        {
            get
            {
                // Concatenates EV, OTP and EEPROM data in that order, skipping any that are null.
                // SPI data is not included in this checksum.
                byte[] buffers = new byte[0];
                int index = 0;

                if (EvData != null)
                {
                    // index marks where the next block is copied; it is set to the new length
                    // after each append.
                    Array.Resize(ref buffers, buffers.Length + EvData.Length);
                    Buffer.BlockCopy(EvData, 0, buffers, index, EvData.Length);
                    index = buffers.Length;
                }

                if (OtpData != null)
                {
                    Array.Resize(ref buffers, buffers.Length + OtpData.Length);
                    Buffer.BlockCopy(OtpData, 0, buffers, index, OtpData.Length);
                    index = buffers.Length;
                }

                // Nothing is appended after EEPROM data, so index is not advanced here.
                if (EEPROMData != null)
                {
                    Array.Resize(ref buffers, buffers.Length + EEPROMData.Length);
                    Buffer.BlockCopy(EEPROMData, 0, buffers, index, EEPROMData.Length);
                }

                // Version 1 compares an MD5 digest. Each byte's two hex digits are placed in front
                // of the digits so far, so the string lists the digest bytes in reverse order.
                if (BinFileInfo.CodeChecksumVersion == 1)  
                {
                    //補救措施 在第一個版本的checksum進位有問題, 所以加了一個版本號及修改進位問題
                    string checkSum = MD5.Create().ComputeHash(buffers).Aggregate(string.Empty, (current, data) => string.Format("{0:X2}{1}", data, current));
                    return checkSum == BinFileInfo.ExCodeChecksum;
                }
                else
                {
                    // 進行校驗碼驗證, 算出校驗碼
                    ulong checkSum = 0;
                    // Any other version uses a plain byte sum in a ulong.
                    checkSum = buffers.Aggregate(checkSum, (current, data) => current + data);

                    string check = string.Format("{0:X6}", checkSum);
                    // X6 only sets a minimum width, so longer sums keep just the last six digits.
                    // For example, 0x1234567 gives "234567", and 0x1F gives "00001F".
                    if (check.Length > 6)
                        check = check.Substring(check.Length - 6, 6);

                    return check == BinFileInfo.ExCodeChecksum;
                }
            }
        }
        #endregion

        /// <summary>
        /// 設定頻率
        /// </summary>
        protected void SetFrequencyOption()
        {
            // 頻率
            BaseViewBinFile.Option.Add(OptionItem.Frequency, new Option<double>(Frequency, (long)(Frequency * 10)));
        }

        /// <summary>
        /// 初始化暫存器選項設定
        /// </summary>
        protected virtual BaseOptionRegister OptionRegister => new Map_Null_OptionRegister(); // 暫存器選項設定

        /// <summary>
        /// 初始化暫存器選項設定
        /// </summary>
        protected virtual Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_Null_PinsOptionRegister(); // 暫存器選項設定

        /// <summary>
        /// 取得物件
        /// </summary>
        /// <typeparam name="T">要取得的類型</typeparam>
        /// <param name="data">資料</param>
        /// <returns></returns>
        protected T GetObject<T>(object data) where T : class => data as T;

        /// <summary>
        /// 取得Pin
        /// </summary>
        /// <param name="type">Pin類型</param>
        /// <returns></returns>
        protected Pin GetPin(PinType type) => (BaseViewBinFile == null || BaseViewBinFile.Pins.ContainsKey(type) == false) ? null : BaseViewBinFile.Pins[type] as Pin;


        /// <summary>
        /// 工具版本限制
        /// </summary>
        protected void ToolVersionLimitSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // This is null when BinFile is not a BaseViewBinFile; the dictionary below is still
            // updated in that case, and only the option write is skipped.
            BaseViewBinFile baseview = GetObject<BaseViewBinFile>(BinFile);

            QuanenoRiffToolVersionLimitInfo riffToolVersionLimitInfo = new QuanenoRiffToolVersionLimitInfo(reader, infoChunk);
            // Keeps the highest version per tool name: a stored version is replaced only when it
            // compares lower than the new one.
            if (!ToolVersionLimit.ContainsKey(riffToolVersionLimitInfo.ToolName))
                ToolVersionLimit.Add(riffToolVersionLimitInfo.ToolName, riffToolVersionLimitInfo.Version);
            else if (ToolVersionLimit[riffToolVersionLimitInfo.ToolName].CompareTo(riffToolVersionLimitInfo.Version, false) < 0)
            {
                // Replaces the entry through Remove and then Add.
                ToolVersionLimit.Remove(riffToolVersionLimitInfo.ToolName);
                ToolVersionLimit.Add(riffToolVersionLimitInfo.ToolName, riffToolVersionLimitInfo.Version);
            }

            // The option is removed and added again with the whole dictionary and its count, so it
            // reflects every chunk read so far.
            if (baseview?.Option.ContainsKey(OptionItem.ToolVersionLimit) == true)
                baseview.Option.Remove(OptionItem.ToolVersionLimit);
            baseview?.Option.Add(OptionItem.ToolVersionLimit,
                                 new Option<Dictionary<string, ProductVersion>>(ToolVersionLimit, ToolVersionLimit.Count));
        }

        /// <summary>
        /// 嵌入式快閃記憶體使用者定義資料傳輸選項設定
        /// </summary>
        /// <param name="reader">輸入流</param>
        /// <param name="infoChunk">資料塊</param>
        protected void EmbeddedFlashUserDefinedDataTransferOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            BaseViewBinFile baseview = GetObject<BaseViewBinFile>(BinFile);

            QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo riffEmbeddedFlashUserDefinedDataTransferInfo = new QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo(reader, infoChunk);
            // The raw EV data is read through BinFile without a null check, unlike the view cast
            // above.
            BinBufferResult rawData = BinFile.GetRawData(RawDataType.Ev);

            // Reads a UInt32 four bytes past the user-defined data start address in the EV data.
            // If it equals the declared length, no options are added at all. For example, a start
            // address of 0x100 reads bytes 0x104 to 0x107.
            if (rawData.Ok &&
                BitConverter.ToUInt32(rawData.Buffer.ToArray(), (int)riffEmbeddedFlashUserDefinedDataTransferInfo.UserDefinedDataStartAddress + 4) == riffEmbeddedFlashUserDefinedDataTransferInfo.UserDefinedDataLength)
                return;

            // The address, length and alignment options are stored with their display value and a
            // numeric value; alignment is stored as Enable with 1 or Disable with 0.
            baseview?.Option.Add(OptionItem.EmbeddedFlashUserDefinedDataStartAddress, riffEmbeddedFlashUserDefinedDataTransferInfo.UserDefinedDataStartAddress, riffEmbeddedFlashUserDefinedDataTransferInfo.UserDefinedDataStartAddress);
            baseview?.Option.Add(OptionItem.EmbeddedFlashUserDefinedDataLength, riffEmbeddedFlashUserDefinedDataTransferInfo.UserDefinedDataLength, riffEmbeddedFlashUserDefinedDataTransferInfo.UserDefinedDataLength);
            baseview?.Option.Add(OptionItem.Alignment, riffEmbeddedFlashUserDefinedDataTransferInfo.Alignment == true ? SwitchType.Enable : SwitchType.Disable, riffEmbeddedFlashUserDefinedDataTransferInfo.Alignment == true ? (long)1 : (long)0);

            // The program checksum only comes from a BinFile that implements INyasmBinFile. It is
            // parsed as hex and kept as its low 16 bits; for example, "ABC" is shown as "0ABC" and
            // stored as 0x0ABC.
            string checkSum = (BinFile as INyasmBinFile)?.NyasmBinFileInfo.ProgramChecksum;
            if (!string.IsNullOrEmpty(checkSum) && StringUtils.TryParseInteger($"0x{checkSum}", out var checksumValue))
                baseview?.Option.Add(OptionItem.ProgramChecksum, string.Format("{0:X4}", checksumValue), (ushort)(checksumValue & 0xFFFF));
        }


        /// <summary>
        /// 系統內可程式化驗證輸出選項設定
        /// </summary>
        /// <param name="reader">輸入流</param>
        /// <param name="infoChunk">資料塊</param>
        protected void InSystemProgramingOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            BaseViewBinFile baseview = GetObject<BaseViewBinFile>(BinFile);

            QuanenoRiffInSystemProgramingInfo riffInSystemProgramingInfo = new QuanenoRiffInSystemProgramingInfo(reader, infoChunk);

            // The reserved length is added through a null-conditional call, so a missing view only
            // skips that option.
            baseview?.Option.Add(OptionItem.InSystemProgramingReservedLength, riffInSystemProgramingInfo.InSystemProgramingReservedLength, riffInSystemProgramingInfo.InSystemProgramingReservedLength);
            // The feature address option needs the view, so without one the method stops after
            // parsing the chunk.
            if (baseview == null) return;

            baseview.Option.Add(OptionItem.InSystemProgramingOptionFeatureAddress, riffInSystemProgramingInfo.InSystemProgramingOptionFeatureAddress, riffInSystemProgramingInfo.InSystemProgramingOptionFeatureAddress);
        }
        #endregion
    }
}
