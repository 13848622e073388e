/*
 * Reads an NY3CB voice file from a path or a stream through the base reader, builds its view when
 * the file holds an "xqsi" chunk, and publishes chip limits and ROM figures as view options.
 * InitializationInformation creates BinFile and fills it from that chunk. SpecialOptionSetting
 * reads BinFile options through MaxSentenceCount, as well as EvData and QSpeechBinFile info, so
 * these must be set before it runs.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY3CB 語音檔讀檔類別。
    /// </summary>
    internal class NY3CBBinFileReader : absNY3PBBinFileReader
    {
        #region Constructor

        /// <summary>
        /// NY3CB 語音檔讀檔類別建構子，需帶入欲讀取的檔案名稱。
        /// </summary>
        /// <param name="fileName">欲讀取的檔案名稱。</param>
        internal NY3CBBinFileReader(string fileName)
            : base(fileName)
        {
        }

        /// <summary>
        /// NY3CB 語音檔讀檔類別建構子，需帶入欲讀取的檔案串流。
        /// </summary>
        /// <param name="stream">欲讀取的記憶體串流。</param>
        /// <param name="releaseStream">讀取完後是否釋放 <code>stream</code> 記憶體串流。</param>
        internal NY3CBBinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }

        #endregion

        #region Properties Override

        /// <inheritdoc/>
        protected override double Frequency => new NY3CBBodyConstants().CalculateFrequency(EvData);
        #endregion Properties Override

        #region Method Override

        /// <inheritdoc/>
        protected override void InitializationInformation()
        {
            // Without an "xqsi" chunk nothing is read and no view is created here.
            if (Chunks.TryGetChunk("xqsi", out RiffChunk chunk))
            {
                // An end chunk has no body to read, but it is still passed to the info object
                // below.
                if (!chunk.EndChunk)
                    ReadChunk(chunk);

                BinFile = new NY3CBViewBinFile(this);

                // Conversion is skipped when BinFile is not an NY3BaseViewBinFile; the info object
                // reads through the same BinaryReader and uses the chip series.
                GetObject<NY3BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3CBBinFileInfo(this.BinaryReader, chunk, this.BinFileInfo.ChipSeries));
            }
        }

        /// <inheritdoc/>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();
            // MaxSentenceCount reads the OneWire option from BinFile: 14 when it is 0, otherwise
            // 32.
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, (long)MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.OneWireKey, Core.Options.PinType.OKY1, 0);
            BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC, 0);
            // Total ROM is the EvData length shown in hex, e.g. 65536 bytes shows as 0x10000.
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, (long)EvData.Length, "0x{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            // The flag is also stored as the number 1 or 0.
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum, (long)(QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum ? 1 : 0));
            // Sentence anchors for POP and pins are applied after all options above are added.
            SetPOPSentence();
            SetPinSentence();
        }
        #endregion

        #region Implement

        #region Readonly Constants

        /// <inheritdoc/>
        protected int MaxVoiceSectionCount => int.MaxValue;

        /// <inheritdoc/>
        protected int MaxMuteSectionCount => int.MaxValue;

        /// <inheritdoc/>
        protected int MaxSentenceCount => BinFile.TryGetOption(OptionItem.OneWire, out Option<Core.Options.SwitchType> option) && (int)option.Value == 0 ? 14 : 32;

        /// <inheritdoc/>
        protected int MaxStepCount => int.MaxValue;

        /// <inheritdoc/>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY3CB_OptionRegister();

        /// <inheritdoc/>
        protected override Dictionary<Core.Options.PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NY3CB_PinsOptionRegister();

        #endregion
        #endregion
    }
}
