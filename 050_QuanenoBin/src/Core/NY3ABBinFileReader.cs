/*
 * Reads an NY3 AB bin file on top of absNY3PBBinFileReader: InitializationInformation loads the
 * "xqsi" RIFF chunk and wraps the reader in an NY3ABViewBinFile, and SpecialOptionSetting then
 * fills that view's option list. Frequency is derived from EvData on each read, and the fixed
 * section, sentence and step limits feed the option list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    ///     NY3 ADPCM (AB Base)
    /// </summary>
    internal class NY3ABBinFileReader : absNY3PBBinFileReader
    {
        internal NY3ABBinFileReader(string fileName) : base(fileName)
        {
        }

        internal NY3ABBinFileReader(Stream stream, Boolean releaseStream) : base(stream, releaseStream)
        {
        }

        protected override Double Frequency
        {
            // A new NY3ABBodyConstants is built on every read, so the result follows the current
            // EvData.
            get { return new NY3ABBodyConstants().CalculateFrequency(EvData); }
        }

        protected override void InitializationInformation()
        {
            RiffChunk information;
            // Without an "xqsi" chunk nothing is read and BinFile is left as it was.
            if (Chunks.TryGetChunk("xqsi", out information))
            {
                // A chunk flagged EndChunk is not read here but is still passed to the converter
                // below.
                if (!information.EndChunk)
                {
                    ReadChunk(information);
                }

                BinFile = new NY3ABViewBinFile(this);
                // If GetObject yields null, the null-conditional call skips Convert, so the view
                // gets no chunk data.
                GetObject<NY3BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3ABBinFileInfo(BinaryReader, information, BinFileInfo.ChipSeries));
            }
        }

        protected override void SpecialOptionSetting()
        {

            // Base options go in first; the entries below are appended after them, and the POP and
            // pin sentence settings run last.
            base.SpecialOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC);                           //建議 IC
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, digital: QSpeechBinFile.QSpeechBinFileInfo.UsedRom, format: "{0:X}");                                        //ROM 使用量
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, digital: QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, format: "{0:X}");                       //建議使用 ROM Size
            // MaxVoiceSectionCount, MaxSentenceCount and MaxStepCount are constants (32, 16 and
            // 256), so these three entries are the same for every file.
            BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, MaxVoiceSectionCount, digital: MaxVoiceSectionCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, digital: MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, MaxStepCount, digital: MaxStepCount);
            // TotalRom is the whole EvData length in hex, e.g. 8192 bytes shows as 0x2000.
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, digital: EvData.Length, format: "0x{0:X}");

            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum, digital: QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum ? 1L : 0);          //是否可以讀取 Code Sum

            SetPOPSentence();
            SetPinSentence();
        }

        /// <summary>
        ///     取得與設定有幾種類型的 Voice Section
        /// </summary>
        protected Int32 MaxVoiceSectionCount => 32;

        /// <summary>
        ///     取得與設定有幾種類型的 Mute Section
        /// </summary>
        protected Int32 MaxMuteSectionCount => 0;

        /// <summary>
        ///     取得與設定有幾種類型的 Sentence
        /// </summary>
        protected Int32 MaxSentenceCount => 16;

        /// <summary>
        ///     取得與設定有幾種類型的 Step
        /// </summary>
        protected Int32 MaxStepCount => 256;

        /// <summary>
        ///     取得選項轉換表
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY3AB_OptionRegister();

        /// <summary>
        ///     取得 IO 選項轉換表
        /// </summary>
        protected override Dictionary<Options.PinType, BaseOptionRegister> PinsOptionRegister
            => new Map_NY3AB_PinsOptionRegister();
    }
}
