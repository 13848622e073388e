/*
 * Reads an NY3AC bin file through the RIFF chunk layout handled by its base class. The xqsi chunk
 * is read, a view bin file is built over this reader, and that view is filled from the chunk.
 * SpecialOptionSetting then publishes ROM figures, limits and pin sentences for the view, with the
 * limits taken from the fixed counts at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY3AC 檔案讀取的類別。
    /// </summary>
    internal class NY3ACBinFileReader : absNY3PBBinFileReader
    {
        /// <summary>
        /// Both constructors pass straight to the base, with releaseStream forwarded unchanged.
        /// </summary>
        internal NY3ACBinFileReader(string fileName) : base(fileName) { }

        internal NY3ACBinFileReader(Stream stream, Boolean releaseStream) : base(stream, releaseStream) { }

        protected override double Frequency { get { return new NY3ACBodyConstants().CalculateFrequency(EvData); } }

        /// <summary>
        /// 讀取Riff
        /// </summary>
        protected override void InitializationInformation()
        {

            RiffChunk chunk;
            // With no xqsi chunk nothing is read and BinFile is not assigned here; a chunk marked
            // as the end chunk is not read, but the view is still built and converted from it.
            if (Chunks.TryGetChunk("xqsi", out chunk))
            {
                //讀取xqsi。
                if (!chunk.EndChunk)
                    ReadChunk(chunk);

                BinFile = new NY3ACViewBinFile(this);
                var viewBinFile = GetObject<NY3BaseViewBinFile>(BinFile);
                // The conversion runs only when BinFile can be obtained as an NY3BaseViewBinFile.
                if (viewBinFile != null)
                    viewBinFile.Convert(new QuanenoRiffNY3ACBinFileInfo(this.BinaryReader, chunk, this.BinFileInfo.ChipSeries));
            }
        }

        /// <summary>
        /// 設定特別的Option項目。
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC);
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, MaxVoiceSectionCount, MaxVoiceSectionCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, MaxStepCount, MaxStepCount);
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, EvData.Length, "0x{0:X}");
            // Checksum support is stored both as the flag and as 1 or 0.
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum ? 1 : 0);

            SetPOPSentence();
            SetPinSentence();

            // For chip series value 0x3008 the AntiNoise option, if already added, is removed.
            if ((int)BinFile.Chip.ChipSeries == 0x3008)
            {
                if (BaseViewBinFile.Option.ContainsKey(OptionItem.AntiNoise))
                {
                    BaseViewBinFile.Option.Remove(OptionItem.AntiNoise);
                }
            }
        }

        #region Bin檔內欄位值..

        /// <summary>
        /// Fixed limits for this format: 16 voice sections, no mute sections, 16 sentences and 256
        /// steps, published by SpecialOptionSetting.
        /// </summary>
        protected int MaxVoiceSectionCount { get { return 16; } }

        protected int MaxMuteSectionCount { get { return 0; } }

        protected int MaxSentenceCount { get { return 16; } }

        protected int MaxStepCount { get { return 256; } }

        protected override BaseOptionRegister OptionRegister { get { return new Map.Map_NY3AC_OptionRegister(); } }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get { return new Map.Map_NY3AC_PinsOptionRegister(); }
        }

        #endregion
    }
}
