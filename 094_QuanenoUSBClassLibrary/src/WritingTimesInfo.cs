/*
 * Converts one burn-count record between an object and a fixed 1280-byte block.
 * GenerateWritingTimesInfo lays out the fields of any IWritingTimes at fixed offsets and pads
 * unused bytes with 0xFF. ReadWritingTimesIdInfo parses such a block and keeps its fields only
 * when the leading 4-byte validity code matches. The burn count and the free-sample flag are not
 * stored in the block: the reader takes the count as a parameter, and the writer never reads
 * either value. Derived properties classify a record from DownloadTimeId and WritingTimes, and
 * Clone copies it with its own license-id list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Tools;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// 记录烧写次数相关的信息
    /// </summary>
    public class WritingTimesInfo:IWritingTimes,ICloneable
    {
        #region common
        /// <summary>
        /// 每次记录烧写次数的信息
        /// </summary>
        private const int WritingTimesInfoSize = 1280;

        /// <summary>
        /// 是否写入烧写时间地址
        /// </summary>
        private const int DataValidAddress = 0;
        /// <summary>
        /// 是否写入烧写时间总长度，可以留下来以后做其他的标志
        /// </summary>
        private const int DataValidTotalSize = 16;
        /// <summary>
        /// 是否写入烧写时间实际占用的长度
        /// </summary>
        private const int DataValidUseSize = 4;

        /// <summary>
        /// 烧写文件ID地址
        /// </summary>
        private const int BinFileIdAddress = DataValidAddress + DataValidTotalSize;
        /// <summary>
        /// 烧写文件ID地址预留总长度
        /// </summary>
        private const int BinFileIdTotalSize = 32;
        /// <summary>
        /// 烧写文件ID地址长度
        /// </summary>
        private const int BinFileIdUseSize = 16;

        /// <summary>
        /// 烧写时间的地址
        /// </summary>
        private const int DownloadTimeIdAddress = BinFileIdAddress + BinFileIdTotalSize;
        /// <summary>
        /// 烧写时间总长度
        /// </summary>
        private const int DownloadTimeIdTotalSize = 32;
        /// <summary>
        /// 烧写时间实际占用的长度
        /// </summary>
        private const int DownloadTimeIdUseSize = 16;

        /// <summary>
        /// 接收VR的地址
        /// </summary>
        private const int VrInfoAddress = DownloadTimeIdAddress + DownloadTimeIdTotalSize;
        /// <summary>
        /// 接收VR总长度
        /// </summary>
        private const int VrInfoTotalSize = 16;
        /// <summary>
        /// 接收VR实际占用的长度
        /// </summary>
        private const int VrInfoUseSize = 4;

        /// <summary>
        /// LogText 地址
        /// </summary>
        private const int CpDownloadLogSizeAddress = 128 * 4;
        /// <summary>
        /// LogText 地址预留总长度
        /// </summary>
        private const int CpDownloadLogSizeTotalSize = 16;
        /// <summary>
        /// LogText 地址长度
        /// </summary>
        private const int CpDownloadLogSizeUseSize = 4;
        /// <summary>
        /// LogText
        /// </summary>
        private const int CpDownloadLogTextAddress = CpDownloadLogSizeAddress + CpDownloadLogSizeTotalSize;
        /// <summary>
        /// LogText 总长度
        /// </summary>
        private const int CpDownloadLogTextTotalSize = 128 * 6 - 16;

        /// <summary>
        /// 数据有效代码
        /// </summary>
        private static readonly byte[] DataValidCode = { 0x5a, 0x55, 0xa5, 0xaa };
        /// <summary>
        /// VR代码
        /// </summary>
        private static readonly byte[] VrCode = { 0x56, 0x52, 0x45, 0x4E };

        /// <summary>
        /// 烧写文件ID
        /// </summary>
        public string BinFileId { get; } = string.Empty;
        /// <summary>
        /// 烧写时间
        /// </summary>
        public string DownloadTimeId { get; } = string.Empty;
        /// <summary>
        /// 对应的服务器端id列表
        /// </summary>
        public List<string> ServerLicenseId { get; } = new List<string>();

        /// <summary>
        /// Unlike the ID fields, this can be set after construction; ReadWritingTimesIdInfo and
        /// Clone fill it through an object initializer.
        /// </summary>
        public string CpDownloadLogText { get; set; } = string.Empty;
        #endregion

        /// <summary>
        /// Leaves both IDs and the log text empty, the license list empty and WritingTimes at zero,
        /// so HasBinFileId, HasDownloadTimeId and IsLicense are all false; the reader returns this
        /// for null or short input.
        /// </summary>
        public WritingTimesInfo()
        {
        }

        public WritingTimesInfo(string binfileId, string downloadTimeId, int writingTimes, bool isLicense, List<string> licenseId,bool isFreeSample)
            : this()
        {
            BinFileId = binfileId;
            DownloadTimeId = downloadTimeId;
            WritingTimes = writingTimes;
            IsLicense = isLicense;
            // Stores the caller's list reference, which may be null; only Clone gives a copy its
            // own list.
            ServerLicenseId = licenseId;
            IsFreeSample = isFreeSample;
        }

        #region common
        /// <summary>
        /// 有无烧写文件ID
        /// </summary>
        public bool HasBinFileId => !string.IsNullOrEmpty(BinFileId);
        /// <summary>
        /// 有无烧写时间
        /// </summary>
        public bool HasDownloadTimeId => !string.IsNullOrEmpty(DownloadTimeId);
        /// <summary>
        /// 烧写次数
        /// </summary>
        public int WritingTimes { get; }
        ///<summary>
        /// 是否VR
        ///</summary>
        public bool IsLicense { get; }
        /// <summary>
        /// 是否CardPatrol的烧写ID
        /// </summary>
        public bool IsCpDownloadId
        {
            get
            {
                // An ordinal match at index 0 means the ID must begin with lowercase "cp": "cpA1"
                // gives true, while "CPA1" and "xcp" give false.
                if (HasDownloadTimeId && DownloadTimeId.IndexOf("cp", StringComparison.Ordinal) == 0)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsFreeSample { get; set; }

        /// <summary>
        /// 烧写次数是否无效，烧写次数大于等于16777215的情况
        /// </summary>
        public bool WriteTimesInvalid
        {
            get {
                // Without a download-time ID the count is never reported invalid, whatever
                // WritingTimes holds.
                if (!HasDownloadTimeId)
                {
                    return false;
                }
                // 0xFFFFFF is 16777215, so a count of 16777215 gives true and 16777214 gives
                // false.
                return WritingTimes >= 0xFFFFFF;
            }
        }

        public int CpDownloadLogSize { get; }

        /// <summary>
        /// 获取指定烧写文件ID烧写次数信息
        /// </summary>
        /// <param name="writingTimes">烧写次数信息</param>
        /// <param name="writingTimesInfo">烧写次数信息</param>
        /// <returns></returns>
        internal static bool GenerateWritingTimesInfo(IWritingTimes writingTimes, out byte[] writingTimesInfo)
        {
            writingTimesInfo = null;
            // Null input returns false and leaves the out array null.
            if (writingTimes == null)
            {
                return false;
            }
            // 数据有效标志
            var dataValidationArray = Enumerable.Repeat((byte)0xFF, DataValidTotalSize).ToArray();
            // Only the first 4 of the 16 bytes carry the code; the other 12 stay 0xFF.
            Array.Copy(DataValidCode, dataValidationArray, DataValidCode.Length);

            // 烧写ID信息
            var binfileIdArray = Enumerable.Repeat((byte)0xFF, BinFileIdTotalSize).ToArray();
            if (writingTimes.HasBinFileId)
            {
                byte[] tmpBinFileIdArray = Encoding.ASCII.GetBytes(writingTimes.BinFileId);
                // The ASCII bytes go to the start of the 32-byte slot and the tail stays 0xFF; the
                // reader takes back only the first 16 bytes of this slot.
                Array.Copy(tmpBinFileIdArray, binfileIdArray, tmpBinFileIdArray.Length);
            }

            // 烧写时间信息
            var downloadTimeIdArray = Enumerable.Repeat((byte)0xFF, DownloadTimeIdTotalSize).ToArray();
            if (writingTimes.HasDownloadTimeId)
            {
                byte[] tmpDownloadIdArray = Encoding.ASCII.GetBytes(writingTimes.DownloadTimeId);
                Array.Copy(tmpDownloadIdArray, downloadTimeIdArray, tmpDownloadIdArray.Length);
            }

            // 是否VR标志
            var vrCodeArray = Enumerable.Repeat((byte)0xFF, VrInfoTotalSize).ToArray();
            if (writingTimes.IsLicense)
            {
                // Without a license the whole 16-byte slot stays 0xFF, which the reader treats as
                // not licensed.
                Array.Copy(VrCode, vrCodeArray, VrCode.Length);
            }
            var logSizeArray = Enumerable.Repeat((byte)0xFF, CpDownloadLogSizeTotalSize).ToArray();
            var logTextArray = Enumerable.Repeat((byte)0xFF, CpDownloadLogTextTotalSize).ToArray();
            // An empty or null log leaves both the size slot and the text slot as 0xFF, so the
            // reader skips the log.
            if (!string.IsNullOrEmpty(writingTimes.CpDownloadLogText))
            {
                byte[]TmpLogTextArray = Encoding.ASCII.GetBytes(writingTimes.CpDownloadLogText);
                // The length is written as an 8-byte ulong, and the reader takes only its first 4
                // bytes as an Int32. On little-endian, a 100-character log gives 64 00 00 00 00 00
                // 00 00, which reads back as 100.
                byte[] tmpLogSizeArray = BitConverter.GetBytes((ulong)(TmpLogTextArray.Length));
                Array.Copy(tmpLogSizeArray, logSizeArray, tmpLogSizeArray.Length);
                Array.Copy(TmpLogTextArray, logTextArray, TmpLogTextArray.Length);
            }

            var ms = new MemoryStream();
            try
            {
                // 写入烧写时间信息
                ms.Write(dataValidationArray, 0, dataValidationArray.Length);
                ms.Write(binfileIdArray, 0, binfileIdArray.Length);
                ms.Write(downloadTimeIdArray, 0, downloadTimeIdArray.Length);
                ms.Write(vrCodeArray, 0, vrCodeArray.Length);
                // After the four writes the stream holds 96 bytes (16+32+32+16). Moving to 512
                // leaves a gap from 96 to 511, which MemoryStream fills with zeros when the next
                // write extends it. The 16-byte size at 512 and the 752-byte text at 528 then end
                // at exactly 1280.
                ms.Position = CpDownloadLogSizeAddress;
                ms.Write(logSizeArray, 0, logSizeArray.Length);
                ms.Write(logTextArray, 0, logTextArray.Length);
            }
            catch (Exception)
            {
                // A failure during the writes returns false and leaves the out array null.
                return false;
            }
            finally
            {
                ms.Close();
            }
            // MemoryStream.ToArray still returns the written bytes after Close.
            writingTimesInfo = ms.ToArray();
            return true;
        }

        /// <summary>
        /// 读取烧写次数信息
        /// </summary>
        /// <param name="writingTimes">烧写次数</param>
        /// <param name="writingTimesBytes">数据</param>
        /// <returns></returns>
        internal static IWritingTimes ReadWritingTimesIdInfo(int writingTimes, byte[] writingTimesBytes)
        {
            // A null block or one shorter than 1280 bytes gives an empty record and drops the
            // passed burn count, rather than parsing part of the block.
            if (writingTimesBytes == null || writingTimesBytes.Length < WritingTimesInfoSize)
            {
                return new WritingTimesInfo();
            }

            // These defaults stay when the validity code is missing or when a slot is all 0xFF.
            var tmpBinfileId = string.Empty;
            var tmpDownloadTimeId = string.Empty;
            var tmpLicense = false;
            string tmpCpDownloadLogText = string.Empty;

            var tmpDataValidationArray = new byte[DataValidUseSize];
            Array.Copy(writingTimesBytes, DataValidAddress, tmpDataValidationArray, 0, tmpDataValidationArray.Length);
            // Only the first 4 bytes are compared. On a mismatch every field is skipped, so an
            // unwritten block yields empty IDs, no license and no log.
            if (tmpDataValidationArray.SequenceEqual(DataValidCode))
            {
                // 指定烧写时间ID
                var tmpBinfileIdArray = new byte[BinFileIdUseSize];
                Array.Copy(writingTimesBytes, BinFileIdAddress, tmpBinfileIdArray, 0, tmpBinfileIdArray.Length);
                // An all-0xFF slot is how the writer marks an absent ID; any other byte makes all
                // 16 bytes decode as ASCII.
                if (tmpBinfileIdArray.Any(data => data != 0xFF))
                {
                    tmpBinfileId = Encoding.ASCII.GetString(tmpBinfileIdArray);
                }

                // 指定烧写时间ID
                var tmpDownloadTimeIdArray = new byte[DownloadTimeIdUseSize];
                Array.Copy(writingTimesBytes, DownloadTimeIdAddress, tmpDownloadTimeIdArray, 0, tmpDownloadTimeIdArray.Length);
                if (tmpDownloadTimeIdArray.Any(data => data != 0xFF))
                {
                    tmpDownloadTimeId = Encoding.ASCII.GetString(tmpDownloadTimeIdArray);
                }

                // 是否VR标志
                var tmpVrIdArray = new byte[VrInfoUseSize];
                Array.Copy(writingTimesBytes, VrInfoAddress, tmpVrIdArray, 0, tmpVrIdArray.Length);
                if (tmpVrIdArray.Any(data => data != 0xFF))
                {
                    // A non-blank slot counts as licensed only when all 4 bytes equal VrCode; any
                    // other content gives false.
                    tmpLicense = tmpVrIdArray.SequenceEqual(VrCode);
                }
                var tmpCpDownloadLogSizeArray = new byte[CpDownloadLogSizeUseSize];
                Array.Copy(writingTimesBytes, CpDownloadLogSizeAddress, tmpCpDownloadLogSizeArray, 0, tmpCpDownloadLogSizeArray.Length);
                if (tmpCpDownloadLogSizeArray.Any(data => data != 0xFF))
                {
                    // Reads the low 4 bytes of the 8-byte length that GenerateWritingTimesInfo
                    // wrote at offset 512.
                    int logTextArrayLength = BitConverter.ToInt32(tmpCpDownloadLogSizeArray, 0);
                    // The length must be 0 to 752 and fit in the array after offset 528. A
                    // negative or oversized value such as 2000 leaves the log text empty instead
                    // of throwing.
                    if (logTextArrayLength >= 0 && logTextArrayLength <= CpDownloadLogTextTotalSize &&
                        logTextArrayLength <= writingTimesBytes.Length - CpDownloadLogTextAddress)
                    {
                        byte[] logTextArray = new byte[logTextArrayLength];
                        Array.Copy(writingTimesBytes, CpDownloadLogTextAddress, logTextArray, 0, logTextArray.Length);
                        tmpCpDownloadLogText = Encoding.ASCII.GetString(logTextArray);
                    }
                }
            }
            // Neither the license list nor the free-sample flag is in the block, so they come back
            // as a new empty list and false; the count comes from the caller.
            return new WritingTimesInfo(tmpBinfileId, tmpDownloadTimeId, writingTimes, tmpLicense, new List<string>(),false)
            {
                CpDownloadLogText = tmpCpDownloadLogText
            };

        }
      
        #endregion

        public object Clone()
        {
            // A fresh list keeps the clone and the original from sharing license IDs; a null list
            // stays null.
            var licenseIds = ServerLicenseId == null ? null : new List<string>(ServerLicenseId);
            // Every property is carried over, including IsFreeSample and the log text, which the
            // constructor does not take.
            var ret = new WritingTimesInfo(BinFileId, DownloadTimeId, WritingTimes, IsLicense, licenseIds, IsFreeSample)
            {
                CpDownloadLogText = CpDownloadLogText
            };
            return ret;
        }

    }
}
