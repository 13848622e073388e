/*
 * Identifies which chip series a bin file belongs to and provides helpers for reading and
 * re-encoding its blocks. The constructor copies the whole input into a private MemoryStream and
 * takes a 24-bit byte-sum checksum of the untouched bytes. It then probes identifiers near the end
 * of the copy to set ChipSeries, failing with INVALID_BIN_FILE when nothing matches. Probing can
 * decrypt a block of the copy to read the chip name, and re-encrypts it before returning on the
 * NY3 and NY4579 paths. Assigning ChipName rebuilds Chip from the current ChipSeries. Subclasses
 * fill BinFile and call the option, pins and string readers, all of which read from the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 由Usa轉換至Quaneno Bin檔案分析物件。
    /// </summary>
    internal class PastBaseBinFileReader
    {
        /// <summary>
        /// Bin資料流。
        /// </summary>
        private readonly Stream _stream;
        /// <summary>
        /// Backing field for ChipName; only the private setter writes it, which keeps Chip in step
        /// with the name.
        /// </summary>
        private string _chipName;

        /// <summary>
        /// IC系列。
        /// </summary>
        protected internal ChipSeries ChipSeries { get; protected set; }
        /// <summary>
        /// Bin資料二進位讀取器。
        /// </summary>
        protected BinaryReader BinaryReader { get; }
        /// <summary>
        /// 晶片名稱，請使用此屬性取代靜態方法取得。
        /// </summary>
        protected string ChipName { get
        {
            return _chipName;
        }
        // Setting the name also looks it up: an OTP body with a real id yields an OTP Chip tagged
        // with the current ChipSeries, and otherwise a mask ROM Chip is built through
        // MaskRomManager, so the series should be assigned before the name.
        private set
        {
            _chipName = value;
            Chip = OtpManager.GetBody(value).Id != OtpId.NONE
                ? new Chip(OtpManager.GetBody(value).Id, ChipSeries, value)
                : new Chip(MaskRomManager.GetBody(value).Id, value);
        } }

        /// <summary>
        /// Rebuilt on every ChipName assignment and null until a name is first set.
        /// </summary>
        protected Chip Chip { get; private set; }

        /// <summary>
        /// Bin檔案大小。
        /// </summary>
        internal long FileSize { get; set; }
        /// <summary>
        /// 資訊區塊位移。
        /// </summary>
        protected int InformationBlockShift { get; private set; }
        /// <summary>
        /// 要被分析的Bin檔案，本物件會依分析結果填入。
        /// </summary>
        internal IBinFile BinFile { get; set; }
        /// <summary>
        /// pcode破解後的資料區塊。
        /// </summary>
        internal byte[] EvData { get; set; }
        /// <summary>
        /// otp的資料區塊(含Option)。
        /// </summary>
        internal byte[] OtpData { get; set; }

        /// <summary>
        /// 解析結果的檔案路徑(當來源為檔案時則為bin檔路徑)。
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Null when BinFile is not a BaseViewBinFile, which is why callers reach it through ?.
        /// </summary>
        protected BaseViewBinFile BaseViewBinFile => BinFile as BaseViewBinFile;

        /// <summary>
        /// Usa Bin檔案分析物件。
        /// </summary>
        /// <param name="fileName">需要分析的Bin檔案路徑。</param>
        internal PastBaseBinFileReader(string fileName) : this(File.OpenRead(fileName), true)
        {
        }

        /// <summary>
        /// Usa Bin檔案分析物件。
        /// </summary>
        /// <param name="inStream">需要分析的Quaneno Bin檔案。</param>
        internal PastBaseBinFileReader(Stream inStream) : this(inStream, false)
        {
        }

        private PastBaseBinFileReader(Stream inStream, bool ownsStream)
        {
            // Rewinding requires a seekable input, and the whole stream is then read from offset
            // zero.
            inStream.Position = 0;
            if (inStream is FileStream fileStream)
            {
                FilePath = fileStream.Name;
            }
            else if (inStream is BinFileMemoryStream binStream)
            {
                FilePath = binStream.FilePath;
            }
            FileSize = inStream.Length;

            // All later reads, decryption and write-backs go to this private copy, so the caller's
            // stream is only read.
            var memoryStream = new MemoryStream();
            _stream = memoryStream;
            long length = inStream.Length;
            byte[] buffers = new byte[length];
            try
            {
                inStream.Read(buffers, 0, (int) length);
            }
            finally
            {
                // Only the path constructor passes true, so a stream supplied by the caller stays
                // open.
                if (ownsStream)
                {
                    inStream.Dispose();
                }
            }
            // Sum of all bytes masked to 24 bits: the bytes 01 02 FF give 0x000102, and 70,000
            // bytes of FF sum to 0x1105E90, which is kept as 0x105E90.
            _fileChecksum = (uint)(buffers.Sum(data => (long)data) & 0xFFFFFF);
            memoryStream.Write(buffers, 0, (int) length);
            memoryStream.Position = 0;
            BinaryReader = new BinaryReader(memoryStream);
            // Errors during detection that are not FaultExceptions are reported as
            // INVALID_BIN_FILE, while fault codes such as BIN_FILE_OLD from the NY2 path keep
            // their code.
            try
            {
                ChipSeries = ReadChipSeries(BinaryReader.BaseStream);
                if (ChipSeries == ChipSeries.NONE)
                {
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.INVALID_BIN_FILE);
                }
            }
            catch (FaultException<BinFileErrorCode> e)
            {
                throw new FaultException<BinFileErrorCode>(e.Code);
            }
            catch
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.INVALID_BIN_FILE);
            }
        }

        /// <summary>
        /// Low 24 bits of the byte sum of the file as it was handed in, before any block of the
        /// copy is decrypted.
        /// </summary>
        private readonly uint _fileChecksum;

        /// <summary>
        /// 讀取檔案校驗碼: adds the File Checksum option in six hex digits. uint.MaxValue means
        /// no checksum was handed in and the file's own is used; a file taken out of a
        /// write-limited one gets the checksum of that file.
        /// </summary>
        protected void ReadFileChecksum(uint checksum)
        {
            // The mask keeps six hex digits: 0x12345678 becomes 0x345678 and is shown as "345678".
            checksum = checksum == uint.MaxValue ? _fileChecksum : checksum & 0xFFFFFF;
            BaseViewBinFile?.Option.Add(OptionItem.FileChecksum, string.Format("{0:X6}", checksum), checksum);
        }

        /// <summary>
        /// 讀取Bin檔案類型。
        /// </summary>
        /// <param name="stream">Bin檔資料流。</param>
        /// <returns>Bin檔案類型。</returns>
        private ChipSeries ReadChipSeries(Stream stream)
        {
            //spi
            if (BinIdFactory.CheckBinId(stream, BinId.SPI, (int)(stream.Length - 4)))
            {
                // Saves the position so that reading the tag leaves the stream where the id check
                // left it.
                long streamPostion = stream.Position;
                // The SPI series tag is the four ASCII bytes just before the four-byte SPI id, at
                // Length-8 to Length-4. Tags shorter than four characters are padded with a space,
                // as in "VALRATRA ".
                stream.Position = stream.Length - 8;
                byte[] seriesData = new byte[4];
                stream.Read(seriesData, 0, 4);
                stream.Position = streamPostion;
                // A tag that matches no case falls through to the NY3 and later checks instead of
                // failing here.
                switch (Encoding.ASCII.GetString(seriesData))
                {
                    case "VALRATRA ":
                        return ChipSeries.NY7S;
                    case "NY6 ":
                        return ChipSeries.NY6S;
                    case "NX1 ":
                        return ChipSeries.NX1S;
                    case "TELTENIX":
                        return ChipSeries.NY8LS;
                    case "NY5 ":
                        return ChipSeries.NY5S;
                }
            }
            //N3
            if (BinIdFactory.CheckBinId(stream, BinId.NY3, (int)(stream.Length - 40)))
            {
                // Reached only when the SPI check did not return, and tested before the four ids
                // below, so a file that matches several takes the first one.
                return ReadNY3ChipSeries;
            }

            //N4579
            if (BinIdFactory.CheckBinId(stream, BinId.VALRATRA, (int)(stream.Length - 40)))
            {
                // VALRATRA, NY5, NY5PEVC and NY4 files all share one reader, which looks for the
                // name inside the decrypted EvData block.
                return ReadNY4579ChipSeries;
            }

            if (BinIdFactory.CheckBinId(stream, BinId.NY5, (int)(stream.Length - 40)))
            {
                return ReadNY4579ChipSeries;
            }

            if (BinIdFactory.CheckBinId(stream, BinId.NY5PEVC, (int)(stream.Length - 40)))
            {
                return ReadNY4579ChipSeries;
            }

            if (BinIdFactory.CheckBinId(stream, BinId.NY4, (int)(stream.Length - 40)))
            {
                return ReadNY4579ChipSeries;
            }

            //NX2
            Cryptor.Decrypt(stream);
            // Runs after Cryptor.Decrypt has been applied to the copy. The scan goes from Length-8
            // down to 0 and tests NY2 before NY1 at each offset, so the match nearest the end
            // wins, and its offset becomes InformationBlockShift, the base for every later NY1 and
            // NY2 field read.
            for (long i = stream.Length - 8; i >= 0; i--)
            {
                //因為要取得Id和名稱皆為會有其他混數，目前先認為從最尾巴跑回來，會最為精確，所以針對最後八碼逐一試驗。
                if (BinIdFactory.CheckBinId(stream, BinId.NY2, (int)i))
                {
                    InformationBlockShift = (int)i;
                    return ReadNY2ChipSeries;
                }
                if (BinIdFactory.CheckBinId(stream, BinId.NY1, (int)i))
                {
                    InformationBlockShift = (int)i;
                    return ReadNY1ChipSerie;
                }
            }
            //都不符合，所以要結束
            return ChipSeries.NONE;
        }

        /// <summary>
        /// 選項解析設定。
        /// </summary>
        /// <param name="datas">儲存Option資訊之原始資料。</param>
        protected virtual void AnalysisOption(byte[] datas)
        {
            // Replaces the view's Option with the factory result for the file's series, decoded
            // with the register from OptionRegister; nothing happens when BinFile is not a
            // BaseViewBinFile.
            if (BinFile is BaseViewBinFile viewBinFile)
            {
                viewBinFile.Option = OptionFactory.AnalysisOption(viewBinFile.BinFileInfo.ChipSeries, datas, OptionRegister);
            }
        }

        /// <summary>
        /// PINS資訊解析設定。
        /// </summary>
        /// <param name="datas">儲存Pins資訊之原始資料。</param>
        protected virtual void AnalysisPinsOption(byte[] datas)
        {
            // Works like AnalysisOption but fills Pins, using one register per PinType from
            // PinsOptionRegister.
            if (BinFile is BaseViewBinFile viewBinFile)
            {
                viewBinFile.Pins = OptionFactory.AnalysisPinsOption(viewBinFile.BinFileInfo.ChipSeries, datas, PinsOptionRegister);
            }
        }

        /// <summary>
        /// 選項解析設定。
        /// </summary>
        /// <param name="datas">儲存Option資訊之原始資料。</param>
        protected virtual void AnalysisOption(ushort[] datas)
        {
            // Overload for option data held as 16-bit words; it uses the same series and register.
            if (BinFile is BaseViewBinFile viewBinFile)
            {
                viewBinFile.Option = OptionFactory.AnalysisOption(viewBinFile.BinFileInfo.ChipSeries, datas, OptionRegister);
            }
        }

        /// <summary>
        /// PINS資訊解析設定。
        /// </summary>
        /// <param name="datas">儲存Pins資訊之原始資料。</param>
        protected virtual void AnalysisPinsOption(ushort[] datas)
        {
            // Word-sized counterpart of the byte pins overload.
            if (BinFile is BaseViewBinFile viewBinFile)
            {
                viewBinFile.Pins = OptionFactory.AnalysisPinsOption(viewBinFile.BinFileInfo.ChipSeries, datas, PinsOptionRegister);
            }
        }

        /// <summary>
        /// 解密資訊區塊。
        /// </summary>
        protected void DecryptInformationBlock()
        {
            // The block runs from the int at Length-32 up to, but not including, the 3-byte
            // little-endian end offset at Length-43. With 0x100 and 0x900 stored there, 0x800
            // bytes from 0x100 are decoded and written back in place, and the caller's position is
            // restored afterwards.
            long position = BinaryReader.BaseStream.Position;
            int address = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8);
            int length = ReadInt32(BinaryReader.BaseStream.Length - 40 - 3, 3);
            CheckBlockRange(address, length);
            BinaryReader.BaseStream.Position = address;
            byte[] data = new byte[length - address];
            BinaryReader.BaseStream.Read(data, 0, data.Length);
            // Decrypt is the exact inverse of Encrypt, so decrypting and then encrypting leaves
            // the copy byte-for-byte unchanged.
            Decrypt(data);
            BinaryReader.BaseStream.Position = address;
            BinaryReader.BaseStream.Write(data, 0, data.Length);
            BinaryReader.BaseStream.Position = position;
        }

        /// <summary>
        /// 加密資訊區塊。
        /// </summary>
        protected void EncryptInformationBlock()
        {
            // Uses the same offsets as DecryptInformationBlock, so calling it after the decrypt
            // restores the original bytes.
            long position = BinaryReader.BaseStream.Position;
            int address = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8);
            int length = ReadInt32(BinaryReader.BaseStream.Length - 40 - 3, 3);
            CheckBlockRange(address, length);
            BinaryReader.BaseStream.Position = address;
            byte[] data = new byte[length - address];
            BinaryReader.BaseStream.Read(data, 0, data.Length);
            Encrypt(data);
            BinaryReader.BaseStream.Position = address;
            BinaryReader.BaseStream.Write(data, 0, data.Length);
            BinaryReader.BaseStream.Position = position;
        }

        protected void DecryptEvDataBlock()
        {
            long position = BinaryReader.BaseStream.Position;
            // The int at Length-32 serves as the start of the information block above and as the
            // length of EvData here, so this block covers every byte before the information block.
            int length = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8);
            CheckBlockRange(0, length);
            BinaryReader.BaseStream.Position = 0;
            byte[] data = new byte[length];
            BinaryReader.BaseStream.Read(data, 0, data.Length);
            // Decoding is left to Cryptor here, whereas the information block uses the local bit
            // shuffle.
            Cryptor.Decrypt(data);
            BinaryReader.BaseStream.Position = 0;
            BinaryReader.BaseStream.Write(data, 0, data.Length);
            BinaryReader.BaseStream.Position = position;
        }

        protected void EncryptEvDataBlock()
        {
            long position = BinaryReader.BaseStream.Position;
            // Mirror of DecryptEvDataBlock using Cryptor.Encrypt; ReadNY4579ChipSeries calls the
            // two around its name read.
            int length = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8);
            CheckBlockRange(0, length);
            BinaryReader.BaseStream.Position = 0;
            byte[] data = new byte[length];
            BinaryReader.BaseStream.Read(data, 0, data.Length);
            Cryptor.Encrypt(data);
            BinaryReader.BaseStream.Position = 0;
            BinaryReader.BaseStream.Write(data, 0, data.Length);
            BinaryReader.BaseStream.Position = position;
        }

        private void CheckBlockRange(long start, long end)
        {
            // Rejects a negative start, a reversed range or an end past the copy's length; inside
            // the constructor this still surfaces as INVALID_BIN_FILE.
            if (start < 0 || end < start || end > BinaryReader.BaseStream.Length)
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.INVALID_BIN_FILE);
            }
        }

        private static void Decrypt(IList<byte> buffer)
        {
            // Each byte is inverted, then its four 2-bit pairs are put in reverse order: 0x01
            // becomes 0xFE and then 0xBF.
            for (int i = 0; i < buffer.Count; i++)
            {
                int t = buffer[i] ^ 0xFF;
                int t1 = (t & 0x3) << 6;
                int t2 = (t & 0xC) << 2;
                int t3 = (t & 0x30) >> 2;
                int t4 = (t & 0xC0) >> 6;
                buffer[i] = (byte)(t1 | t2 | t3 | t4);
            }
        }

        private static void Encrypt(IList<byte> buffer)
        {
            // Reverses the pairs first and inverts last: 0xBF becomes 0xFE and then 0x01, which
            // undoes Decrypt.
            for (int i = 0; i < buffer.Count; i++)
            {
                byte t = buffer[i];
                int t1 = (t & 0x3) << 6;
                int t2 = (t & 0xC) << 2;
                int t3 = (t & 0x30) >> 2;
                int t4 = (t & 0xC0) >> 6;
                buffer[i] = (byte)(t1 | t2 | t3 | t4);
                buffer[i] = (byte)(buffer[i] ^ 0xFF);
            }
        }

        /// <summary>
        /// 讀取整數。
        /// </summary>
        /// <param name="position">要讀取的位置，0表示直接從目前的位置讀取。</param>
        /// <param name="length">整數長度。</param>
        /// <returns>整數内容。</returns>
        protected int ReadInt32(long position = 0, int length = 4)
        {
            // Always seeks to position before reading and then returns to the previous position,
            // so the caller's cursor does not move.
            long currentPosition = BinaryReader.BaseStream.Position;
            BinaryReader.BaseStream.Position = position;
            int value = 0;
            // Lengths under four are assembled little-endian one byte at a time, so 34 12 00 with
            // length 3 gives 0x1234; any length of four or more reads exactly four bytes.
            if (length < 4)
            {
                for (int i = 0; i < length; i++)
                {
                    value += BinaryReader.ReadByte() << (i * 8);
                }
            }
            else
            {
                value = BinaryReader.ReadInt32();
            }
            BinaryReader.BaseStream.Position = currentPosition;
            return value;
        }

        /// <summary>
        /// 讀取並回傳IC系列。
        /// </summary>
        /// <value>ic系列列舉。</value>
        private ChipSeries ReadNY1ChipSerie
        {
            get
            {
                // Reads eight bytes at InformationBlockShift+8 as the UTF-8 chip name; a name
                // known to MaskRomManager gives its series, and any other name is treated as
                // OTP_EX.
                long currentPosition = BinaryReader.BaseStream.Position;
                BinaryReader.BaseStream.Position = InformationBlockShift + 8;
                ChipName = Encoding.UTF8.GetString(BinaryReader.ReadBytes(8));
                ChipSeries chipSerie = MaskRomManager.GetBody(ChipName).Id != MaskRomId.NONE ? MaskRomManager.GetBody(ChipName).Series : ChipSeries.OTP_EX;
                BinaryReader.BaseStream.Position = currentPosition;
                return chipSerie;
            }
        }

        /// <summary>
        /// 讀取並回傳IC系列。
        /// </summary>
        /// <value>ic系列列舉。</value>
        private ChipSeries ReadNY2ChipSeries
        {
            get
            {
                ChipSeries chipSeries;
                // The byte at shift+12 picks the series, and any value other than 1, 2 or 3 throws
                // BIN_FILE_OLD.
                switch (ReadByte(InformationBlockShift + 12, true))
                {
                    case 1:
                        chipSeries = ChipSeries.NA_EX;
                        break;
                    case 2:
                        chipSeries = ChipSeries.OT_EX;
                        break;
                    case 3:
                        chipSeries = ChipSeries.MC_EX;
                        break;
                    default:
                        throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }
                // When the byte at shift+11 is 3 or more, the name is read from a 64-byte-stride
                // table: with shift 0x400 and 2 at shift+33, the eight name bytes start at 0x400 +
                // 2*64 + 35 = 0x4A3.
                if (ReadByte(InformationBlockShift + 11, true) >= 3)
                {
                    long currentPosition = BinaryReader.BaseStream.Position;
                    BinaryReader.BaseStream.Position = InformationBlockShift + (ReadByte(InformationBlockShift + 33, true) * 64) + 35;
                    byte[] chipNameBytes = BinaryReader.ReadBytes(8);
                    ChipName = Encoding.UTF8.GetString(chipNameBytes);
                    BinaryReader.BaseStream.Position = currentPosition;
                }
                else
                {
                    // Otherwise a 2-byte code at shift+13 maps to a fixed mask ROM name, and a
                    // code with no case leaves both ChipName and Chip unset.
                    switch (chipSeries)
                    {
                        case ChipSeries.NA_EX:
                            if (ReadInt32(InformationBlockShift + 13, 2) == 1)
                            {
                                ChipName = $"{MaskRomId.NA1_EX}";
                            }
                            break;
                        case ChipSeries.OT_EX:
                            switch (ReadInt32(InformationBlockShift + 13, 2))
                            {
                                case 1:
                                    ChipName = $"{MaskRomId.OT1_EX}";
                                    break;
                                case 2:
                                    ChipName = $"{MaskRomId.OT2_EX}";
                                    break;
                                case 4:
                                    ChipName = $"{MaskRomId.OT2A_EX}";
                                    break;
                                case 7:
                                    ChipName = $"{MaskRomId.OT3_EX}";
                                    break;
                            }
                            break;
                        case ChipSeries.MC_EX:
                            switch (ReadInt32(InformationBlockShift + 13, 2))
                            {
                                case 1:
                                    ChipName = $"{MaskRomId.MC1_EX}";
                                    break;
                                case 3:
                                    ChipName = $"{MaskRomId.MCSL_EX}";
                                    break;
                                case 5:
                                    ChipName = $"{MaskRomId.MC2_EX}";
                                    break;
                                case 8:
                                    ChipName = $"{MaskRomId.MC300_EX}";
                                    break;
                                case 10:
                                    ChipName = $"{MaskRomId.MC2A_EX}";
                                    break;
                            }
                            break;
                    }
                }
                return chipSeries;
            }
        }

        /// <summary>
        /// 讀取並回傳IC系列。
        /// </summary>
        /// <value>ic系列列舉。</value>
        private ChipSeries ReadNY3ChipSeries
        {
            get
            {
                // Stays NONE for an OTP family or mode code with no case below, which makes the
                // constructor throw INVALID_BIN_FILE.
                ChipSeries chipSeries = ChipSeries.NONE;
                //如果檔案是標準格式且 ChipName 可以被解出才會到此處，故可直接解密。
                DecryptInformationBlock();
                // Read while the information block is decrypted; the length-prefixed name starts
                // at that block's first byte.
                ChipName = ReadNY3ChipName;
                IMaskRom maskRom = MaskRomManager.GetBody(ChipName);
                if (maskRom.Id != MaskRomId.NONE)
                {
                    chipSeries = maskRom.Series;
                }
                else
                {
                    //代表為機種為OTPROM
                    Otp otpRom = OtpManager.GetBody(ChipName);
                    // Names unknown to MaskRomManager are resolved through the OTP family together
                    // with mode bits read at 0x2118 and 0x210E.
                    switch (otpRom.Family)
                    {
                        case ChipFamily.GCM3:
                            chipSeries = otpRom.Generation == ChipGeneration.GCM3_EX ? ChipSeries.NF_EX : ChipSeries.NA3_EX;
                            break;
                        case ChipFamily.GCM4:
                            // When the top three bits of 0x2118 equal 4, as in 0x80, the series is
                            // M4S_EX; any other value gives M4_EX.
                            chipSeries = ((ReadByte(0x2118, true) & 0xE0) >> 5) == 4 ? ChipSeries.M4S_EX : ChipSeries.M4_EX;
                            break;
                        case ChipFamily.UNA:
                            // The two low bits of 0x210E select one of four UNA variants, so every
                            // value has a case.
                            switch (ReadByte(0x210E, true) & 0x03)
                            {
                                case 0:
                                    chipSeries = ChipSeries.UNA_EX;
                                    break;
                                case 1:
                                    chipSeries = ChipSeries.UNAD_EX;
                                    break;
                                case 2:
                                    chipSeries = ChipSeries.UNASL_EX;
                                    break;
                                case 3:
                                    chipSeries = ChipSeries.UNAS_EX;
                                    break;
                            }
                            break;
                        case ChipFamily.GCM5:
                            // The top three bits of 0x210E move to bits 4-6, and 0x70 (all three
                            // set) counts as zero; only a zero high part leaves a code in 0-7, so
                            // other values match no case. Example: 0xE0 at 0x210E and 0x40 at
                            // 0x2118 give 0 | 2, which is NA51_EX.
                            byte highCode = (byte)((ReadByte(0x210E, true) & 0xE0) >> 1);
                            highCode = highCode == 0x70 ? (byte)0 : highCode;
                            byte lowCode = (byte)((ReadByte(0x2118, true) & 0xE0) >> 5);
                            switch (highCode | lowCode)
                            {
                                case 0:
                                    chipSeries = ChipSeries.NA5_EX;
                                    break;
                                case 1:
                                    chipSeries = ChipSeries.NA5S_EX;
                                    break;
                                case 2:
                                    chipSeries = ChipSeries.NA51_EX;
                                    break;
                                case 3:
                                    chipSeries = ChipSeries.NA52_EX;
                                    break;
                                case 4:
                                    chipSeries = ChipSeries.NA53_EX;
                                    break;
                                case 5:
                                    chipSeries = ChipSeries.NF5_EX;
                                    break;
                                case 6:
                                    chipSeries = ChipSeries.NF52_EX;
                                    break;
                                case 7:
                                    chipSeries = ChipSeries.NF53_EX;
                                    break;
                            }
                            break;
                    }
                }
                // Assigning the series and then ChipName to itself rebuilds Chip with the series
                // just found, because the name setter reads ChipSeries.
                ChipSeries = chipSeries;
                ChipName = ChipName;
                // Re-encrypts so the copy again holds the input bytes before other readers use it.
                EncryptInformationBlock();
                return chipSeries;
            }
        }

        private ChipSeries ReadNY4579ChipSeries
        {
            get
            {
                // The name lies inside the encrypted EvData block, which is decrypted for the read
                // and encrypted again afterwards.
                DecryptEvDataBlock();
                InformationBlockShift = 0;
                // The NY5 id at 0x208 or at 0x210 sets the name offset to 0 or 8; with neither
                // present, the offset stays 0.
                if (BinIdFactory.CheckBinId(ReadHiByte(0x208, 8), BinId.NY5))
                {
                    InformationBlockShift = 0;
                }
                else if (BinIdFactory.CheckBinId(ReadHiByte(0x210, 8), BinId.NY5))
                {
                    InformationBlockShift = 8;
                }
                ChipName = ReadNY4579ChipName;
                EncryptEvDataBlock();
                // The series comes from MaskRomManager alone, with no OTP fallback.
                return MaskRomManager.GetBody(ChipName).Series;
            }
        }

        /// <summary>
        /// 讀取並回傳ic錄音IC名稱。
        /// </summary>
        /// <value>錄音IC名稱。</value>
        private string ReadNY3ChipName
        {
            get
            {
                // The string's offset is the int at Length-32; a 7-character name gets 'A'
                // appended to make eight.
                string chipName = ReadNY3String(ReadInt32(BinaryReader.BaseStream.Length - 40 + 8), true);
                if (chipName.Length == 7)
                {
                    chipName += 'A';
                }
                return chipName;
            }
        }

        private string ReadNY4579ChipName
        {
            get {
                // Reads eight characters at 728 plus the offset found above, each one built by
                // ReadHiByte from four stream bytes.
                string chipName = ReadNY4579String(728 + InformationBlockShift, 8, true);
                if (chipName.Length == 7)
                {
                    chipName += 'A';
                }
                return chipName;
            }
        }

        /// <summary>
        /// 讀取字串，其結構如下：
        /// 次數 類型 說明
        /// 1|   byte| 字串長度。
        /// n|   byte| 文字。
        /// </summary>
        /// <param name="position">字串開始位置,0 代表從目前指標位置讀取。</param>
        /// <param name="isAbsolutePosition">是否為絕對路徑。</param>
        /// <returns>字串。</returns>
        protected string ReadNY3String(long position = 0, bool isAbsolutePosition = false)
        {
            // With isAbsolutePosition false the read starts at the current position and leaves the
            // cursor after the string; with true the position is restored.
            long currentPosition = 0;
            if (isAbsolutePosition)
            {
                currentPosition = BinaryReader.BaseStream.Position;
                BinaryReader.BaseStream.Position = position;
            }
            // The one-byte length prefix limits the string to 255 bytes.
            byte length = BinaryReader.ReadByte();
            byte[] results = BinaryReader.ReadBytes(length);
            if (isAbsolutePosition)
            {
                BinaryReader.BaseStream.Position = currentPosition;
            }
            // The encoding is chosen by the byte at Length-8: 2 or more means UTF-8, lower values
            // mean ASCII.
            return (ReadByte(BinaryReader.BaseStream.Length - 40 + 32, true) >= 2 ? Encoding.UTF8 : Encoding.ASCII).GetString(results);
        }

        /// <summary>
        /// 讀取Byte。
        /// </summary>
        /// <param name="position">字串開始位置,0 代表從目前指標位置讀取。</param>
        /// <param name="isAbsolutePosition">是否為絕對路徑。</param>
        /// <returns>Byte。</returns>
        protected byte ReadByte(long position = 0, bool isAbsolutePosition = false)
        {
            // Without isAbsolutePosition this reads at the current position and advances it by
            // one.
            long currentPosition = 0;
            if (isAbsolutePosition)
            {
                currentPosition = BinaryReader.BaseStream.Position;
                BinaryReader.BaseStream.Position = position;
            }
            byte chipNameLength = BinaryReader.ReadByte();
            if (isAbsolutePosition)
            {
                BinaryReader.BaseStream.Position = currentPosition;
            }
            return chipNameLength;
        }

        protected byte[] ReadHiByte(long position = 0, long length = 1)
        {
            if (length < 1)
            {
                throw new ArgumentException("length 要大於 0 。");
            }

            // Each output byte consumes four input bytes, and the end must stay below the stream
            // length: length 8 at 0x208 needs bytes 0x208-0x227 and passes only if the copy is
            // longer than 0x228.
            if (position + (length * 4) >= BinaryReader.BaseStream.Length)
            {
                throw new ArgumentException("讀取長度超過資料流大小。");
            }

            long currentPosition = BinaryReader.BaseStream.Position;
            BinaryReader.BaseStream.Position = position;
            var results = new byte[length];
            for (var i = 0; i < length; i++)
            {
                // Only the top nibble of each little-endian 16-bit word is kept, so the words
                // 0x4123 and then 0x1FFF give 0x41.
                results[i] = (byte)((BinaryReader.ReadUInt16() & 0xF000) >> 8);
                results[i] |= (byte)((BinaryReader.ReadUInt16() & 0xF000) >> 12);
            }
            BinaryReader.BaseStream.Position = currentPosition;
            return results;
        }

        protected string ReadNY4579String(long position = 0, long length = 1, bool isAbsolutePosition = false)
        {
            long currentPosition = 0;
            if (isAbsolutePosition)
            {
                currentPosition = BinaryReader.BaseStream.Position;
                BinaryReader.BaseStream.Position = position;
            }
            // ReadHiByte seeks to position itself and restores the cursor, so the bytes read do
            // not depend on isAbsolutePosition.
            byte[] buffer = ReadHiByte(position, length);
            if (isAbsolutePosition)
            {
                BinaryReader.BaseStream.Position = currentPosition;
            }
            return Encoding.ASCII.GetString(buffer);
        }

        /// <summary>
        /// 讀取字串。
        /// </summary>
        /// <param name="position">字串開始位置,0 代表從目前指標位置讀取。</param>
        /// <param name="isAbsolutePosition">是否為絕對位置。</param>
        /// <returns></returns>
        protected string ReadNY2String(long position = 0, bool isAbsolutePosition = false)
        {
            long currentPosition = 0;
            if (isAbsolutePosition)
            {
                currentPosition = BinaryReader.BaseStream.Position;
                BinaryReader.BaseStream.Position = position;
            }
            // Four-byte length prefix; the range check turns a negative or oversized length into
            // INVALID_BIN_FILE before any bytes are read.
            int length = BinaryReader.ReadInt32();
            CheckBlockRange(BinaryReader.BaseStream.Position, BinaryReader.BaseStream.Position + (long)length);
            byte[] results = BinaryReader.ReadBytes(length);
            if (isAbsolutePosition)
            {
                BinaryReader.BaseStream.Position = currentPosition;
            }
            // Unlike ReadNY3String, this always decodes as UTF-8.
            return Encoding.UTF8.GetString(results);
        }

        /// <summary>
        /// 解析結果選項註冊。
        /// </summary>
        protected virtual BaseOptionRegister OptionRegister => new Map_Null_OptionRegister();

        /// <summary>
        /// PINS解析結果選項註冊。
        /// </summary>
        protected virtual Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_Null_PinsOptionRegister();
    }
}
