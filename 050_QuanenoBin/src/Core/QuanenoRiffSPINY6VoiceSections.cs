using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NPT spi NY系ボイスセクションリストのRIFFシリアライズ、デシリアライズ処理詳細クラス。
    /// </summary>
    internal class QuanenoRiffSPINY6VoiceSections : AbstractQuanenoRiffSPIVoiceSections<NY6SpiVoiceSection, QuanenoRiffSPINY6VoiceSection>
    {
        /// <summary>
        /// NPT spi NY系ボイスセクションリストのRIFFシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="formatVersion"></param>
        public QuanenoRiffSPINY6VoiceSections(System.Collections.Generic.List<NY6SpiVoiceSection> sections, int formatVersion) : base(sections, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi NY系ボイスセクションリストのRIFFデシリアライズ処理コンストラクタ。
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        /// <param name="formatVersion"></param>
        public QuanenoRiffSPINY6VoiceSections(BinaryReader reader, RiffChunk infoChunk, int formatVersion) : base(reader, infoChunk, formatVersion)
        {
        }

        /// <summary>
        /// NPT spi NY系ボイスセクションリストのRIFFデシリアライズ時処理。
        /// </summary>
        /// <param name="reader">リーダー。</param>
        /// <param name="formatVersion">スキーマバージョン。</param>
        /// <returns></returns>
        protected override QuanenoRiffSPINY6VoiceSection GenerateSections(BinaryReader reader, int formatVersion)
        {
            // Called once per section record while reading, so each record is decoded with the NY6
            // section layout at the given format version.
            return new QuanenoRiffSPINY6VoiceSection(reader, formatVersion);
        }

        /// <summary>
        /// Called once per entity while writing; the wrapper serializes with the same format
        /// version as the list, so list and records always agree on layout.
        /// </summary>
        protected override QuanenoRiffSPINY6VoiceSection GenerateSections(NY6SpiVoiceSection section, int formatVersion)
        {
            return new QuanenoRiffSPINY6VoiceSection(section, formatVersion);
        }
    }
}
