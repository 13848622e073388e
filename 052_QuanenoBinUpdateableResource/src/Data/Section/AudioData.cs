using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    /// <summary>
    /// Audio section settings. The Algorithm values are listed in the summary below. Mark and Loop
    /// take effect only on chips that support them, as flagged by IsSupportMark and IsSupportQio.
    /// </summary>
    public class AudioData : IFileData
    {
        public string FilePath { get; set; }

        public int SampleRate { get; set; }

        /// <summary>
        /// 算法系數
        /// 0 = 2-bit
        /// 1 = 3-bit
        /// 2 = 4-bit
        /// 3 = 1-bit + Big-bit
        /// </summary>
        public AlgorithmType Algorithm { get; set; }

        public FactorType Factor { get; set; }

        /// <summary>
        /// 消除雜音
        /// </summary>
        public bool IsNoiseFilter { get; set; }

        public OptimizerType Optimizer { get; set; }

        /// <summary>
        /// 頻寬
        /// </summary>
        public BandwidthType Bandwidth { get; set; }

        /// <summary>
        /// 是否有可以設定Q輸出判斷
        /// </summary>
        public bool IsSupportQio { get; set; }

        /// <summary>
        /// 對應物理輸出腳位
        /// </summary>
        public QioNumberType QioNumber { get; set; }

        /// <summary>
        /// 支援LootMark功能的晶片判斷
        /// </summary>
        public bool IsSupportMark { get; set; }

        /// <summary>
        /// 記車點
        /// 同一時間只能啟用一個声道的 Loop Mark
        /// </summary>
        public bool Mark { get; set; }

        /// <summary>
        /// 循環撥放
        /// </summary>
        public bool Loop { get; set; }

        public int Alignment { get; set; } = 0;

        /// <summary>
        /// 0
        /// </summary>
        public int Padding { get; set; } = 0;

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
