/*
 * Writes an update image to a seekable stream. Build resets the per-run state and lets a subclass
 * Analyze the project's bin file into SourceData, Sections and UpdateableResources. It then asks
 * the subclass for the payload through GenerateTargetData. It writes a file header, a software
 * block, a firmware block, a table that describes the payload, and finally the payload itself.
 * Most blocks get a 4-byte length placeholder that is patched after the body is written, and that
 * length never counts itself. Subclasses supply the file type, the ISP code size, the block size
 * and the alignment rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.CALVAVO.Core.Util;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// EV builder abstract.
    /// </summary>
    public abstract class AbstractEVBuilder : IEVBuilder
    {
        /// <summary>
        /// firmware版本.
        /// </summary>
        protected const uint FirmwareVersion = 1;

        /// <summary>
        /// 檔案類型.
        /// </summary>
        protected abstract byte FileType { get; }
        /// <summary>
        /// ISP代碼大小.
        /// Code段的大小應該要和CoreLoader對的上.
        /// </summary>
        protected abstract uint ISPCodeSize { get; }
        /// <summary>
        /// 分析.
        /// </summary>
        /// <returns>執行成果.</returns>
        protected abstract bool Analyze();

        /// <summary>
        /// 對齊長度.
        /// </summary>
        /// <param name="length">段長度.</param>
        /// <returns></returns>
        protected abstract byte Alignment(long length);
        /// <summary>
        /// 更新段落.
        /// </summary>
        protected Section UpdateableResources { get; set; }
        /// <summary>
        /// 輸出Stream.
        /// </summary>
        protected BinaryWriter BinaryWriter { get; private set; }
        /// <summary>
        /// 源始資料.
        /// </summary>
        protected byte[] SourceData { get; set; }
        /// <summary>
        /// 源始資料.
        /// </summary>
        protected CALVAVOProject Project { get; private set; }

        /// <summary>
        /// 選項.
        /// </summary>
        protected uint OptionFeature
        {
            // Reads a 32-bit value from the OTP buffer at the NVR size plus the configured feature
            // address. It yields 0 when the feature-address option is absent, when the buffer
            // result is not Ok, or when the buffer is too short.
            get
            {
                if (Project.DownloadFile.BinFile.TryGetOption<int>(OptionItem.OTA_Feature_Address, out Option<int> featureAddress))
                {
                    var otpInfo = GenerateDataInformation;
                    // The four bytes must lie inside the buffer. With an NVR size of 256 and a
                    // feature address of 16, the buffer needs at least 276 bytes, and bytes 272 to
                    // 275 are read.
                    if (!otpInfo.Item1.Ok || otpInfo.Item1.Buffer.Length < featureAddress.Value + 4 + otpInfo.Item2)
                    {
                        return 0;
                    }
                    return BitConverter.ToUInt32(otpInfo.Item1.Buffer.ToArray(), otpInfo.Item2 + featureAddress.Value);
                }

                return 0;
            }
        }

        /// <summary>
        /// Get 資料資訊.
        /// </summary>
        protected Tuple<BinBufferResult, int> GenerateDataInformation
        {
            // Recomputed on every access. It picks the bin file's recommended OTP, builds its
            // buffer from a fresh ConfigData, and pairs it with the OTP body's NVR size in bytes,
            // which callers use as the offset where usable data begins.
            get
            {
                var otp = Quaneno.Bin.BinFileManager.RecommendedOtp(Project.DownloadFile.BinFile);
                var otpContent = OtpManager.GetBody(otp);
                var rlt = Project.DownloadFile.BinFile.GetOtpBuffer(otp, new Quaneno.Bin.Core.ConfigData(Project.DownloadFile.BinFile));
                return Tuple.Create(rlt, otpContent.NvrSizeInByte);
            }
        }

        /// <summary>
        /// 產生.
        /// </summary>
        /// <param name="outStream">輸出Stream.</param>
        /// <param name="project">專案.</param>
        /// <returns></returns>
        public string Build(Stream outStream, CALVAVOProject project)
        {
            // Per-run state is reset first so one builder can run again, and Analyze refills
            // SourceData, Sections and UpdateableResources.
            Project = project;
            BinaryWriter = new BinaryWriter(outStream, Encoding.UTF8);
            SourceData = null;
            UpdateableResources = null;
            Sections.Clear();

            // A failed analysis returns the E0006 message before anything is written to the
            // stream.
            if (!Analyze())
            {
                return Quaneno.CALVAVO.Core.Util.MessageUtil.GetMaessage(ErrorCode.E0006);
            }
            // The payload is produced before any header because the table records its length and
            // padding.
            var data = GenerateTargetData;

            GenerateInformation();
            // Two-pass table. The first pass writes with address 0 only to find where the table
            // ends. That stream position, where the payload will start, is then written as the
            // address in a second pass over the same bytes. Both passes are the same size because
            // every table field has a fixed width.
            var firstStart = BinaryWriter.BaseStream.Position;
            GenerateTable(0, data);
            var total = Convert.ToUInt32(BinaryWriter.BaseStream.Position);
            BinaryWriter.BaseStream.Position = firstStart;
            GenerateTable((uint)total, data);

            // The payload follows the table directly, at the offset the table records.
            GenerateData(data);
            // An empty string tells the caller the build succeeded.
            return string.Empty;
        }
        /// <summary>
        /// 產生段落.
        /// </summary>
        private void GenerateInformation()
        {
            // Order matters: header, then software block, then firmware block, each starting where
            // the previous one ended.
            GenerateFileInformation();
            GenerateSoftwareInformation();
            GenerateFirmwareInformation();
        }

        /// <summary>
        /// 產生檔案.
        /// </summary>
        private void GenerateFileInformation()
        {
            // Seven ASCII bytes, then Version.Major and Version.Minor as 32-bit ints, for 15 bytes
            // in all.
            BinaryWriter.Write(Encoding.ASCII.GetBytes("MIVIRIA"));
            BinaryWriter.Write(Version.Major);
            BinaryWriter.Write(Version.Minor);
        }

        /// <summary>
        /// 產生程式.
        /// </summary>
        private void GenerateSoftwareInformation()
        {
            // The body is 2 bytes: the file type, and a flag telling whether any sections were
            // found.
            var startIndex = BinaryWriter.BaseStream.Position;
            BinaryWriter.Write(0);//預設的段長度
            BinaryWriter.Write(FileType);
            BinaryWriter.Write(Sections.Count != 0);
            //純資料段的長度
            var softwareSectionLenght = Convert.ToUInt32(BinaryWriter.BaseStream.Position - startIndex - 4);
            // After patching the length, the position sits at the start of the body.
            BinaryWriter.BaseStream.Position = startIndex;
            BinaryWriter.Write(softwareSectionLenght);
            //回寫長度(也將Length算入) 長度接上次資料
            //info
            var softwareData = new byte[softwareSectionLenght];
            // The body is read back from the output stream, so the stream must be readable as well
            // as seekable. It then goes through Cryptor.Encrypt and is written back over the same
            // bytes.
            BinaryWriter.BaseStream.Read(softwareData, 0, softwareData.Length);
            Cryptor.Encrypt(softwareData);
            BinaryWriter.BaseStream.Position = startIndex + 4;
            BinaryWriter.Write(softwareData);
        }

        /// <summary>
        /// 產生韌體.
        /// </summary>
        private void GenerateFirmwareInformation()
        {
            // After its length, the body holds FirmwareVersion as 4 bytes, a zero byte, three
            // chip-name bytes and the 4-byte OptionFeature, for 12 bytes.
            var startIndex = BinaryWriter.BaseStream.Position;
            BinaryWriter.Write(0);//預設的段長度
            BinaryWriter.Write(FirmwareVersion);
            BinaryWriter.Write((byte)0);

            // Chip_Name is parsed as hexadecimal by prefixing 0x. A missing or unparsable name
            // writes 0.
            if (!Project.DownloadFile.BinFile.TryGetOption<string>(OptionItem.Chip_Name, out Option<string> nameValue) || !StringUtils.TryParseInteger("0x" + nameValue.Value, out int name))
            {
                BinaryWriter.Write(0);
            }
            else
            {
                BinaryWriter.Write(name);
            }
            // Stepping back one byte lets OptionFeature overwrite the top byte of the
            // little-endian chip-name int, so only its three low bytes remain: a name of 123456 is
            // written as 56 34 12.
            BinaryWriter.BaseStream.Position--;
            BinaryWriter.Write(OptionFeature);

            //回寫長度(也將Length算入) 長度接上次資料
            var firmwareSectionLenght = Convert.ToUInt32(BinaryWriter.BaseStream.Position - startIndex - 4);
            BinaryWriter.BaseStream.Position = startIndex;
            BinaryWriter.Write(firmwareSectionLenght);
            // Moves past the body so the next block starts after this one.
            BinaryWriter.BaseStream.Position += firmwareSectionLenght;
        }

        /// <summary>
        /// A length prefix around three length-prefixed sub-blocks: total data, updateable
        /// resources and sections. The address is the payload's offset in the stream, or 0 in the
        /// sizing pass of Build.
        /// </summary>
        private void GenerateTable(uint address, byte[] data)
        {
            var startIndex = BinaryWriter.BaseStream.Position;
            BinaryWriter.Write(0);//預設的段長度
                                  //info
            GenerateTotalDataInformation(address, data);
            GenerateUpdateableResourcesDataInformation(address);
            GenerateTotalSectionDataInformation(address);
            //回寫長度(也將Length算入) 長度接上次資料
            var tableSectionLenght = Convert.ToUInt32(BinaryWriter.BaseStream.Position - startIndex - 4);
            BinaryWriter.BaseStream.Position = startIndex;
            BinaryWriter.Write(tableSectionLenght);
            BinaryWriter.BaseStream.Position += tableSectionLenght;
        }

        /// <summary>
        /// 產生資料段落.
        /// </summary>
        /// <param name="address">位址.</param>
        private void GenerateTotalDataInformation(uint address, byte[] data)
        {
            // The body is 14 bytes: indicator 0, payload address, payload size, ISPCodeSize, and
            // the padding Alignment gives for SourceData. The payload size is the data length
            // minus ISPCodeSize, which is exactly what GenerateData writes.
            var startIndex = BinaryWriter.BaseStream.Position;
            BinaryWriter.Write(0);//預設的段長度
                                  //info
            BinaryWriter.Write((byte)0);//fireware_info_table_indicator
            BinaryWriter.Write(address);//address
            BinaryWriter.Write((int)(data.Length - ISPCodeSize));//ROM
            BinaryWriter.Write(ISPCodeSize);
            BinaryWriter.Write(Alignment(SourceData.Length));//alignment
                                                             //回寫長度(也將Length算入) 長度接上次資料
            var tableSectionLenght = Convert.ToUInt32(BinaryWriter.BaseStream.Position - startIndex - 4);
            BinaryWriter.BaseStream.Position = startIndex;
            BinaryWriter.Write(tableSectionLenght);
            BinaryWriter.BaseStream.Position += tableSectionLenght;
        }

        /// <summary>
        /// 產生可更新資料段落.
        /// </summary>
        private void GenerateUpdateableResourcesDataInformation(uint address)
        {
            // When no updateable resources were found, this sub-block holds only its zero length.
            var startIndex = BinaryWriter.BaseStream.Position;
            BinaryWriter.Write(0);//預設的段長度
                                  //info
            if (UpdateableResources != null)
            {
                var updateableResourcesAlignment = Alignment(UpdateableResources.RomSize);
                BinaryWriter.Write((byte)0);//section_info_table_indicator
                // The address is moved by the payload offset and back by ISPCodeSize, matching
                // GenerateData, which drops the first ISPCodeSize bytes.
                BinaryWriter.Write((UpdateableResources.Address + address - ISPCodeSize));//address
                // The ROM size adds one EncryptionBlockSize and the padding. A RomSize of 100 with
                // 8-byte blocks pads by 4 and records 112.
                BinaryWriter.Write(Convert.ToUInt32(UpdateableResources.RomSize + EncryptionBlockSize + updateableResourcesAlignment));//ROM
                BinaryWriter.Write((uint)UpdateableResources.Address);
                BinaryWriter.Write(updateableResourcesAlignment);//alignment
            }
            //回寫長度(也將Length算入) 長度接上次資料
            var tableSectionLenght = Convert.ToUInt32(BinaryWriter.BaseStream.Position - startIndex - 4);
            BinaryWriter.BaseStream.Position = startIndex;
            BinaryWriter.Write(tableSectionLenght);
            BinaryWriter.BaseStream.Position += tableSectionLenght;
        }

        /// <summary>
        /// 產生段落總量資料段落.
        /// </summary>
        /// <param name="address">位址.</param>
        private void GenerateTotalSectionDataInformation(uint address)
        {
            // Layout: a 16-bit section count (Convert throws above 65535), then a 32-bit field
            // later set to the size of one entry, then one entry per section.
            var startIndex = BinaryWriter.BaseStream.Position;
            BinaryWriter.Write(0);//預設的段長度
                                  //info
            BinaryWriter.Write(Convert.ToUInt16(Sections.Count));//amount
            var secondStartIndex = BinaryWriter.BaseStream.Position;
            // This placeholder stays 0 when Sections is empty.
            BinaryWriter.Write(0);
            for (int i = 0; i < Sections.Count; i++)
            {
                var firstStartIndex = BinaryWriter.BaseStream.Position;
                GenerateSectionDataInformation(address, Sections[i]);
                // Only the first entry is measured, because every entry has the same fixed 14-byte
                // layout.
                if (i == 0)
                {
                    // firstStartIndex is reused here to hold the measured entry size.
                    firstStartIndex = BinaryWriter.BaseStream.Position - firstStartIndex;
                    var index = BinaryWriter.BaseStream.Position;
                    BinaryWriter.BaseStream.Position = secondStartIndex;
                    BinaryWriter.Write(Convert.ToUInt32(firstStartIndex));
                    BinaryWriter.BaseStream.Position = index;
                }
            }
            //回寫長度(也將Length算入) 長度接上次資料
            var tableSectionLenght = Convert.ToUInt32(BinaryWriter.BaseStream.Position - startIndex - 4);
            BinaryWriter.BaseStream.Position = startIndex;
            BinaryWriter.Write(tableSectionLenght);
            BinaryWriter.BaseStream.Position += tableSectionLenght;
        }

        /// <summary>
        /// 產生段落資料段落.
        /// </summary>
        /// <param name="address">位址.</param>
        private void GenerateSectionDataInformation(uint address, Section section)
        {
            // An entry is the type byte, the address shifted as for updateable resources, the ROM
            // size with one block and padding added, the unshifted address, and the padding byte.
            var alignment = Alignment(section.RomSize);
            BinaryWriter.Write(section.Type);//section info
            BinaryWriter.Write(section.Address + address - ISPCodeSize);//address
            BinaryWriter.Write(section.RomSize + EncryptionBlockSize + alignment);//ROM
            BinaryWriter.Write(section.Address);
            BinaryWriter.Write(alignment);//alignment
        }

        /// <summary>
        /// 產生資料.
        /// </summary>
        private void GenerateData(byte[] data)
        {
            // Drops the first ISPCodeSize bytes of the payload. If data is shorter than that, the
            // array size is negative and the allocation throws.
            if (ISPCodeSize != 0)
            {
                var ispData = new byte[data.Length - ISPCodeSize];
                Buffer.BlockCopy(data, (int)ISPCodeSize, ispData, 0, ispData.Length);
                BinaryWriter.Write(ispData);
            }
            else
            {
                BinaryWriter.Write(data);
            }
        }

        #region 子類別
        /// <summary>
        /// 段註記.
        /// </summary>
        public class Section
        {
            /// <summary>
            /// 段類型.
            /// </summary>
            internal byte Type { get; set; }

            /// <summary>
            /// 位址.
            /// </summary>
            internal uint Address { get; set; }

            /// <summary>
            /// ROM.
            /// </summary>
            internal uint RomSize { get; set; }
        }
        #endregion
        /// <summary>
        /// 目標資料.
        /// </summary>
        protected virtual byte[] GenerateTargetData { get; }

        /// <summary>
        /// 編碼大小.
        /// </summary>
        protected virtual byte EncryptionBlockSize { get; }

        #region 屬性
        /// <summary>
        /// 版本.
        /// </summary>
        protected System.Version Version { get; } = new System.Version(1, 0);

        /// <summary>
        /// 段落.
        /// </summary>
        protected List<Section> Sections { get; private set; } = new List<Section>();
        #endregion
    }
}
