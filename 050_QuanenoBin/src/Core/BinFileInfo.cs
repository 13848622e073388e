/*
 * Basic header data of a bin file: chip name, series, client, checksums, release type, and the
 * limit and license flags.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Bin 檔基本資訊
    /// </summary>
    public class BinFileInfo
    {
        public BinFileInfo() { }

        public BinFileInfo(string icBody, string checksum, ChipSeries chipSeries, string client)
        {
            Chip = icBody;
            Checksum = checksum;
            ChipSeries = chipSeries;
            // OriginalChipSeries keeps the series given here, while ChipSeries has an internal
            // setter and can be reassigned later.
            OriginalChipSeries = chipSeries;
            Client = client;
            // The parameterless constructor leaves Limit at its default of true; this one clears
            // it.
            Limit = false;
        }

        public int BinFileFormatVer { get; internal set; } = 5;

        public string Checksum
        {
            get
            {
                // Exposes only the last six characters of ExCodeChecksum, and shorter, empty or
                // null values pass through unchanged. Example: "ABCDEF1234" has length 10, so
                // Substring(4, 6) gives "EF1234". Setting Checksum writes the full ExCodeChecksum.
                if (string.IsNullOrEmpty(ExCodeChecksum) == false && ExCodeChecksum.Length > 6)
                {
                    return ExCodeChecksum.Substring(ExCodeChecksum.Length - 6, 6);
                }
                return ExCodeChecksum;
            }
            internal set => ExCodeChecksum = value;
        }

        /// <summary>
        /// chip等級
        /// </summary>
        public ChipSeries ChipSeries { get; internal set; }
        internal ChipSeries OriginalChipSeries { get; set; }

        public string Chip { get; internal set; } = string.Empty;

        public string ExCodeChecksum { get; private set; } = string.Empty;

        public string Client { get; internal set; } = string.Empty;
            
        /// <summary>
        /// 是否為燒錄License
        /// </summary>
        public bool License { get; internal set; }

        /// <summary>
        /// License紀錄
        /// </summary>
        public string LicenseChecksum { get; internal set; } = string.Format(string.Format("{0:X6}", 0));

        /// <summary>
        /// 是使用在正式燒錄區分，還是內部工具測試使用
        /// </summary>
        public ProductReleaseType ReleaseType { get; set; }
        internal int CodeChecksumVersion { get; set; }

        /// <summary>
        /// Starts as an empty array, so readers get a zero-length array rather than null.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        /// <summary>
        /// 是否為燒錄文件
        /// </summary>
        public bool Limit { get; internal set; } = true;
    }
}
