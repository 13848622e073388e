namespace Quaneno.Bin.Core
{
    using System.IO;

    /// <summary>
    /// QuaneNo Riff Spi Voice Section 格式
    /// </summary>
    internal class QuanenoRiffSPIVoiceSection : AbstractQuanenoRiffSPIVoiceSection<SpiVoiceSection>
    {
        /// <summary>建構式</summary>
        /// <param name="section">spi voice section</param>
        /// <param name="formatVersion">格式檔版本</param>
        internal QuanenoRiffSPIVoiceSection(SpiVoiceSection section, int formatVersion)
            : base(section, formatVersion)
        {
        }

        /// <summary>建構式</summary>
        /// <param name="reader">需要分析轉換的 Stream</param>
        /// <param name="formatVersion">檔案驗驗版本</param>
        internal QuanenoRiffSPIVoiceSection(BinaryReader reader, int formatVersion)
            : base(new SpiVoiceSection(), reader, formatVersion)
        {
        }
    }
}
