using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi NX1系ボイスセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPINX1VoiceSections : AbstractQuanenoRiffSPIVoiceSections<NX1SpiVoiceSection, QuanenoRiffSPINX1VoiceSection>
    {
        /// <summary>
        /// NPT spi NX1系ボイスセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        public QuanenoRiffSPINX1VoiceSections(System.Collections.Generic.List<NX1SpiVoiceSection> sections, int formatVersion) : base(sections, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi NX1系ボイスセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        public QuanenoRiffSPINX1VoiceSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion) : base(reader, infoChunk, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi NX1系ボイスセクションリストのRIFFデシリアライズ時処理。
        /// </summary>
        /// <param name="reader">リーダー。</param>
        /// <param name="formatVersion">スキーマバージョン。</param>
        /// <returns></returns>
        protected override QuanenoRiffSPINX1VoiceSection GenerateSections(BinaryReader reader, int formatVersion)
        {
            // Called once per section record while reading, so each record is decoded with the NX1
            // section layout at the given format version.
            return new QuanenoRiffSPINX1VoiceSection(reader, formatVersion);
        }

        /// <summary>
        /// Called once per entity while writing; the wrapper serializes with the same format
        /// version as the list, so list and records always agree on layout.
        /// </summary>
        protected override QuanenoRiffSPINX1VoiceSection GenerateSections(NX1SpiVoiceSection section, int formatVersion)
        {
            return new QuanenoRiffSPINX1VoiceSection(section, formatVersion);
        }
    }
}
