/*
 * Reads an NY3MA binary file made of RIFF chunks and turns it into view options. The "xqsi" chunk
 * is parsed into an NY3MAViewBinFile. SpecialOptionSetting then fills the option list from EvData
 * and the parsed QSpeechBinFile, and it ends with a motor-recover check that can reject the file.
 * The POP_Sentence and Pin_Sentence properties give the base class, for each sentence mode, the
 * option items and ranges taken from the file, and the register properties supply the NY3DB option
 * maps.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.Bin.Core
{
    internal class NY3MABinFileReader : absNY3PBBinFileReader
    {
        #region - Constructors -
        internal NY3MABinFileReader(string fileName) : base(fileName) { }
        internal NY3MABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        #endregion

        #region - Protected -

        /// <summary>
        /// Computed again from EvData on every read with the NY3DB body constants; no value is
        /// cached.
        /// </summary>
        protected override double Frequency
        {
            get { return new NY3DBBodyConstants().CalculateFrequency(EvData); }
        }

        /// <summary>
        /// Does nothing when there is no "xqsi" chunk, and BinFile is then left as it was. A chunk
        /// not yet at its end is read first, so its contents are loaded before the file-info object
        /// is built over the same BinaryReader.
        /// </summary>
        protected override void InitializationInformation()
        {
            RiffChunk subchunk;
            if (this.Chunks.TryGetChunk("xqsi", out subchunk))
            {
                if (!subchunk.EndChunk)
                {
                    this.ReadChunk(subchunk);
                }
                this.BinFile = new NY3MAViewBinFile(this);
                // If GetObject does not yield an NY3BaseViewBinFile, the null-conditional call
                // skips Convert.
                this.GetObject<NY3BaseViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNY3MABinFileInfo(this.BinaryReader, subchunk,
                    this.BinFileInfo.ChipSeries));
            }
        }

        /// <summary>
        /// Maps each step table to the pin of the same name, and builds a new dictionary on every
        /// read.
        /// </summary>
        protected override Dictionary<StepTableType, PinType> PinType_Match { get { return new Dictionary<StepTableType, PinType>() { { StepTableType.OKY1, PinType.OKY1 }, { StepTableType.OKY2, PinType.OKY2 } }; } }

        /// <summary>
        /// One tuple for each sentence mode: the POP sentence option item, the option item for its
        /// step table, and the range parsed from the file.
        /// </summary>
        protected override List<Tuple<OptionItem, OptionItem, NYRange>> POP_Sentence
        {
            get
            {
                return new List<Tuple<OptionItem, OptionItem, NYRange>>()
                {
                    Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, this.GetObject<NYRange>(QSpeechBinFile.POP_Sentence)),
                    Tuple.Create(OptionItem.POP_Sentence_2nd, OptionItem.POP_Sentence_StepTableType_2nd, this.GetObject<NYRange>(QSpeechBinFile.POP_Sentence_2nd)),
                };
            }
        }

        /// <summary>
        /// For each sentence mode, pairs the per-pin sentence ranges with the per-step-table ranges
        /// read from the file.
        /// </summary>
        protected override Dictionary<SentencesModeType, Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>> Pin_Sentence
        {
            get
            {
                return new Dictionary<SentencesModeType, Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>>()
                {
                    { SentencesModeType.First, Tuple.Create(this.QSpeechBinFile.Pin_Sentence, this.QSpeechBinFile.Range) },
                    { SentencesModeType.Second, Tuple.Create(this.QSpeechBinFile.Pin_Sentence_2nd, this.QSpeechBinFile.Range_2nd) },
                };
            }
        }

        /// <summary>
        /// Base options come first, then fixed NY3MA options and the POP and pin sentence ranges.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            // The motor recover output is fixed to IO2 and is not read from the file.
            this.BaseViewBinFile.Option.Add(
                OptionItem.MotorRecoverOutputKey,
                new Option<PinType>(PinType.IO2));

            // Total ROM is the EvData length written in hex. For example, 8192 bytes shows as
            // "0x2000".
            this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, this.EvData.Length, this.EvData.Length, "0x{0:X}");

            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom,
                this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom,
                this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");

            this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false);

            this.SetPOPSentence();

            this.SetPinSentence();

            // Runs after SetPinSentence, so for both sentence modes OKY2 and IO3 end with range -1
            // on the OKY1 table. GetPin may return null, and the call is then skipped.
            foreach (var pinType in new PinType[] { PinType.OKY2 , PinType.IO3 })
            {
                foreach (var sentencesMode in new SentencesModeType[] { SentencesModeType.First, SentencesModeType.Second })
                {
                    this.GetPin(pinType)?.SetRange(-1, StepTableType.OKY1, sentencesMode);
                    this.GetPin(pinType)?.SetRange(-1, StepTableType.OKY1, sentencesMode);
                }
            }
            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount, null);

            // The check runs after every option has been added. A configuration that fails it
            // raises BIN_FILE_OLD.
            if (!VerifyFactory.VerifyNY3MotorRecover(this.ReviseConfigure))
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }

        /// <summary>
        /// Only the sentence count is capped, at 128. The other limits are int.MaxValue.
        /// </summary>
        protected int MaxVoiceSectionCount { get { return int.MaxValue; } }

        protected int MaxMuteSectionCount { get { return int.MaxValue; } }

        protected int MaxSentenceCount { get { return 128; } }

        protected int MaxStepCount { get { return int.MaxValue; } }

        /// <summary>
        /// Each read returns a new register instance.
        /// </summary>
        protected override BaseOptionRegister OptionRegister
        {
            get
            {
                return new Map.Map_NY3DB_OptionRegister();
            }
        }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                return new Map.Map_NY3DB_PinsOptionRegister();
            }
        }
        #endregion
    }
}
