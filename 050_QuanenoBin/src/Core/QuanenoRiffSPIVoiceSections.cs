using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi NX4系ボイスセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPIVoiceSections : AbstractQuanenoRiffSPIVoiceSections<SpiVoiceSection, QuanenoRiffSPIVoiceSection>
    {
        /// <summary>
        /// NPT spi NX4系ボイスセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        public QuanenoRiffSPIVoiceSections(System.Collections.Generic.List<SpiVoiceSection> sections, int formatVersion) : base(sections, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi NX4系ボイスセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        public QuanenoRiffSPIVoiceSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion) : base(reader, infoChunk, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi NX4系ボイスセクションリストのRIFFデシリアライズ時処理。
        /// </summary>
        /// <param name="reader">リーダー。</param>
        /// <param name="formatVersion">スキーマバージョン。</param>
        /// <returns></returns>
        protected override QuanenoRiffSPIVoiceSection GenerateSections(BinaryReader reader, int formatVersion)
        {
            // Called once per section record while reading, so each record is decoded with the
            // SpiVoiceSection layout at the given format version.
            return new QuanenoRiffSPIVoiceSection(reader, formatVersion);
        }


        /// <summary>
        /// Called once per entity while writing; the wrapper serializes with the same format
        /// version as the list, so list and records always agree on layout.
        /// </summary>
        protected override QuanenoRiffSPIVoiceSection GenerateSections(SpiVoiceSection section, int formatVersion)
        {
            return new QuanenoRiffSPIVoiceSection(section, formatVersion);
        }
    }
}
