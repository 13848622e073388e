/*
 * Parses a binary layout made of one information block: voice sections, mute sections, two OKY1
 * step tables (first and second sentence mode), ROM usage and the ranges tied to pins and POP
 * sentences. ReadInformationBlock fills the reader's lists and dictionaries. AnalysisOption and
 * AnalysisPinsOption later copy that data, through QSpeechBinFile, into BaseViewBinFile's options
 * and pins. Most record fields are stored column by column: one field for every record, then the
 * next field for every record. The read loops must therefore keep their exact order. GetCheckSum
 * sums the stream's leading bytes and restores the stream position afterwards.
 */
using Quaneno.Bin.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal sealed class NY3MAPastBinFileReader : absNY3PastBinFileReader
    {
        #region - Constructors -
        /// <summary>
        /// Opens the file itself and passes null information to the stream constructor.
        /// </summary>
        internal NY3MAPastBinFileReader(string fileName)
            : this(File.OpenRead(fileName), null) { }

        internal NY3MAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, UInt32, Int64> information = null)
            : base(inStream, information) { }

        #endregion

        #region - Protected -

        /// <summary>
        /// Rebuilds every collection before reading. Each step table and pin of the chip series
        /// gets an entry, and every range starts at -1, so the keyed assignments below find an
        /// existing entry.
        /// </summary>
        protected override void ReadInformationBlock()
        {
            this.Sentences = new Dictionary<StepTableType, List<IStep>>();
            this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            this.Range = new Dictionary<StepTableType, int>();
            this.Range_2nd = new Dictionary<StepTableType, int>();
            foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(this.ChipSeries))
            {
                this.Sentences.Add(stepTableType, new List<IStep>());
                this.Sentences_2nd.Add(stepTableType, new List<IStep>());
                this.Range.Add(stepTableType, -1);
                this.Range_2nd.Add(stepTableType, -1);
            }
            this.Pin_Sentence = new Dictionary<PinType, IRange>();
            this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            foreach (var pinType in ChipSeriesFactory.PinTypes(this.ChipSeries))
            {
                this.Pin_Sentence.Add(pinType, new NYRange());
                this.Pin_Sentence_2nd.Add(pinType, new NYRange());
            }

            // The section count is a single byte (0–255). Every field is then read for all
            // sections in turn. For example, with two sections the order is name1, name2, rate1,
            // rate2, and so on.
            Byte sectionCount = this.ReadByte(0, false);
            this.VoiceSections = new List<NY3VoiceSection>();
            for (int index = 0; index < sectionCount; index++)
            {
                this.VoiceSections.Add(new NY3VoiceSection());
            }

            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.FileName = this.ReadString(0, false);
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.SampleRate = (int)this.ReadUInt32(3);
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.PlaySpeed = (int)this.ReadUInt32(3);
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.Factor = this.ReadString(0, false);
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.SourceLength = this.ReadUInt32(4);
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.JumpRomSize = this.ReadUInt32(4);
            }
            // TestJumpRomSize is not stored in the file; it copies the JumpRomSize just read.
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.TestJumpRomSize = voiceSection.JumpRomSize;
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.SectionRomCount = this.ReadUInt32(4);
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.RomSize = this.ReadUInt32(4);
            }
            // OtpRomSize likewise copies RomSize and consumes no bytes.
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.OtpRomSize = voiceSection.RomSize;
            }
            foreach (var voiceSection in this.VoiceSections)
            {
                voiceSection.BaseMute = this.ReadByte(0, false);
            }
            // Mute sections use the same layout as voice sections: a count byte, then each field
            // for every section.
            byte muteSectionCount = this.ReadByte(0, false);
            this.MuteSections = new List<MuteSection>();
            for (int index = 0; index < muteSectionCount; index++)
            {
                this.MuteSections.Add(new MuteSection());
            }
            foreach (var muteSection in this.MuteSections)
            {
                muteSection.MuteLength = this.ReadUInt32(3);
            }
            foreach (var muteSection in this.MuteSections)
            {
                muteSection.PlaySpeed = (int)this.ReadUInt32(3);
            }
            // The first step table always goes into the OKY1 entry. That entry has to exist in the
            // dictionary built above, or the indexer throws.
            var romCount = this.ReadUInt32(4);
            // Checked before any step objects are created, so a corrupt 32-bit count fails at
            // once.
            this.EnsureStepCountFitsStream(romCount);
            for (ulong index = 0; index < romCount; index++)
            {
                this.Sentences[StepTableType.OKY1].Add(new NY3DBStep());
            }
            foreach (var sentence in this.Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                // Sentence numbers are stored zero-based and kept one-based. A byte of 0 becomes
                // sentence 1, and 255 becomes 256.
                sentence.Sentence = this.ReadByte(0, false) + 1;
            }
            foreach (var sentence in this.Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.SectionType = this.ReadByte(0, false);
            }
            foreach (var sentence in this.Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.SectionIndex = this.ReadByte(0, false);
            }
            foreach (var sentence in this.Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.PlaySpeed = (Int32)this.ReadUInt32(3);
            }
            // Unlike the fields above, the five pin output strings, the invert string and the end
            // flag are read together for each step. The strings are trimmed, and IsEnd is true
            // only for a byte of exactly 1.
            foreach (var sentence in this.Sentences[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.OutputSignal[PinType.OKY1] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.IO1] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.IO2] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.IO3] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.OKY2] = this.ReadString(0, false).Trim();
                sentence.Invert = this.ReadString(0, false).Trim();
                sentence.IsEnd = this.ReadByte(0, false) == 0x1;
            }
            // The second-mode step table repeats the first table's layout and fills Sentences_2nd.
            romCount = this.ReadUInt32(4);
            this.EnsureStepCountFitsStream(romCount);
            for (ulong index = 0; index < romCount; index++)
            {
                this.Sentences_2nd[StepTableType.OKY1].Add(new NY3DBStep());
            }
            foreach (var sentence in this.Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.Sentence = this.ReadByte(0, false) + 1;
            }
            foreach (var sentence in this.Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.SectionType = this.ReadByte(0, false);
            }
            foreach (var sentence in this.Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.SectionIndex = this.ReadByte(0, false);
            }
            foreach (var sentence in this.Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.PlaySpeed = (Int32)this.ReadUInt32(3);
            }
            foreach (var sentence in this.Sentences_2nd[StepTableType.OKY1].Cast<NY3DBStep>())
            {
                sentence.OutputSignal[PinType.OKY1] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.IO1] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.IO2] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.IO3] = this.ReadString(0, false).Trim();
                sentence.OutputSignal[PinType.OKY2] = this.ReadString(0, false).Trim();
                sentence.Invert = this.ReadString(0, false).Trim();
                sentence.IsEnd = this.ReadByte(0, false) == 0x1;
            }
            // The recommended figure comes before the used figure in the stream.
            var recommendedUsedRom = this.ReadUInt32(3);
            var usedRom = this.ReadUInt32(3);
            this.QSpeechBinFileInfo = new NY3BinFileBaseInfo()
            {
                UsedRom = usedRom,
                RecommendedUsedRom = recommendedUsedRom
            };
            // Range bytes are stored plus one. A raw 5 gives 4. Raw 0 gives -1 directly, and raw
            // 0xFF gives 0xFE, which is mapped to -1, so both mean "no range".
            this.Range[StepTableType.OKY1] = this.ReadByte(0, false) - 1;
            this.Range[StepTableType.OKY1] = this.Range[StepTableType.OKY1] == 0xfe ? -1 : this.Range[StepTableType.OKY1];
            // Reads one range byte for each pin entry, in the dictionary's enumeration order, with
            // the same decoding.
            foreach (var pin_Sentence in this.Pin_Sentence)
            {
                ((NYRange)pin_Sentence.Value).Range = this.ReadByte(0, false) - 1;
                ((NYRange)pin_Sentence.Value).Range = ((NYRange)pin_Sentence.Value).Range == 0xfe ? -1 : ((NYRange)pin_Sentence.Value).Range;
            }
            // The POP sentence range follows the pin ranges and uses the same minus-one and 0xFE
            // decoding.
            this.POP_Sentence = new NYRange();
            ((NYRange)this.POP_Sentence).Range = this.ReadByte(0, false) - 1;
            ((NYRange)this.POP_Sentence).Range = ((NYRange)this.POP_Sentence).Range == 0xfe ? -1 : ((NYRange)this.POP_Sentence).Range;
            // The second-mode step-table range, pin ranges and POP range repeat the first-mode
            // sequence in the same order.
            this.Range_2nd[StepTableType.OKY1] = this.ReadByte(0, false) - 1;
            this.Range_2nd[StepTableType.OKY1] = this.Range_2nd[StepTableType.OKY1] == 0xfe ? -1 : this.Range_2nd[StepTableType.OKY1];
            foreach (var pin_Sentence_2nd in this.Pin_Sentence_2nd)
            {
                ((NYRange)pin_Sentence_2nd.Value).Range = this.ReadByte(0, false) - 1;
                ((NYRange)pin_Sentence_2nd.Value).Range = ((NYRange)pin_Sentence_2nd.Value).Range == 0xfe ? -1 : ((NYRange)pin_Sentence_2nd.Value).Range;
            }
            this.POP_Sentence_2nd = new NYRange();
            ((NYRange)this.POP_Sentence_2nd).Range = this.ReadByte(0, false) - 1;
            ((NYRange)this.POP_Sentence_2nd).Range = ((NYRange)this.POP_Sentence_2nd).Range == 0xfe ? -1 : ((NYRange)this.POP_Sentence_2nd).Range;
        }

        /// <summary>
        /// Each step takes at least one byte per field, so a count larger than the remaining bytes
        /// cannot fit. For example, a count of 500 with 100 bytes left throws EndOfStreamException
        /// before the allocation loop creates 500 objects.
        /// </summary>
        private void EnsureStepCountFitsStream(long stepCount)
        {
            Stream stream = this.BinaryReader.BaseStream;
            if (stepCount > stream.Length - stream.Position)
            {
                throw new EndOfStreamException();
            }
        }

        /// <summary>
        /// Base options first, then frequency and the 128 sentence cap. The motor-recover check
        /// comes last and throws BIN_FILE_OLD on failure, after the options have already been
        /// added.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            SetFrequencyOption();

            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount, null);

            if (!VerifyFactory.VerifyNY3MotorRecover(this.ReviseConfigure))
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }
        #endregion

        #region - Override
        /// <summary>
        /// Each read builds a new view over this reader.
        /// </summary>
        protected override IBinFile GetIBinFile
        {
            get { return new NY3MAViewBinFile(this); }
        }
        /// <summary>
        /// Same frequency calculation as the RIFF-based NY3MA reader.
        /// </summary>
        protected override double Frequency
        {
            get { return new NY3DBBodyConstants().CalculateFrequency(this.EvData); }
        }

        /// <summary>
        /// Sums bytes from offset 0 up to evLength. That length is a 4-byte int read at 32 bytes
        /// before the stream end (Length - 40 + 8). The byte at index 0x218 is counted with bit
        /// 0x04 set. The saved position is restored so later reads carry on where they were. The
        /// result keeps 24 bits as six hex digits; a sum of 0x1234567 gives "234567".
        /// </summary>
        protected override String GetCheckSum()
        {
            long position = this.BinaryReader.BaseStream.Position;
            uint checkSum = 0;
            int evLength = this.ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 8, 4);
            this.BinaryReader.BaseStream.Position = 0;
            for (int index = 0; index < evLength; index++)
            {
                checkSum += (index == 0x218) ? (uint)this.BinaryReader.ReadByte() | 0x04 : this.BinaryReader.ReadByte();
            }
            this.BinaryReader.BaseStream.Position = position;
            return String.Format("{0:X6}", checkSum & 0xffffff);
        }

        /// <summary>
        /// Adds the same fixed options as the RIFF-based NY3MA reader, using datas.Length for total
        /// ROM. The POP ranges come from the parsed values. Each POP step-table option gets value 1
        /// when the table is OKY1 and 0 otherwise.
        /// </summary>
        protected override void AnalysisOption(byte[] datas)
        {
            base.AnalysisOption(datas);

            this.BaseViewBinFile.Option.Add(OptionItem.MotorRecoverOutputKey,
                PinType.IO2);

            this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, datas.Length, datas.Length, "0x{0:X}");

            this.BaseViewBinFile.Option.Add(OptionItem.UsedRom,
                this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom,
                this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");

            this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false);

            this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, ((NYRange)this.QSpeechBinFile.POP_Sentence).Range,
                ((NYRange)this.QSpeechBinFile.POP_Sentence).Range);

            this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_2nd, ((NYRange)this.QSpeechBinFile.POP_Sentence_2nd).Range,
                ((NYRange)this.QSpeechBinFile.POP_Sentence_2nd).Range);

            this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType,
                ((NYRange)this.QSpeechBinFile.POP_Sentence).StepTableType,
                (((NYRange)this.QSpeechBinFile.POP_Sentence).StepTableType == StepTableType.OKY1) ? 1 : 0);

            this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType_2nd,
                ((NYRange)this.QSpeechBinFile.POP_Sentence_2nd).StepTableType,
                (((NYRange)this.QSpeechBinFile.POP_Sentence_2nd).StepTableType == StepTableType.OKY1) ? 1 : 0);
        }

        /// <summary>
        /// Copies parsed ranges onto the view's pins. Pin entries whose pin is not in the view are
        /// skipped by the ContainsKey filters.
        /// </summary>
        protected override void AnalysisPinsOption(byte[] datas)
        {
            base.AnalysisPinsOption(datas);
            foreach (var pin_Sentence in
                QSpeechBinFile.Pin_Sentence.Where(pin_Sentence => this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
            {
                ((Pin)this.BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.First);
            }

            foreach (var pin_Sentence in
                this.QSpeechBinFile.Pin_Sentence_2nd.Where(
                    pin_Sentence => this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
            {
                ((Pin)this.BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.Second);
            }
            // Only the OKY1 step-table range is applied, and only to the OKY1 pin, once for each
            // sentence mode.
            foreach (var range in
                this.QSpeechBinFile.Range.Where(range => range.Key == StepTableType.OKY1)
                    .Where(range => this.BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)))
            {
                ((Pin)this.BaseViewBinFile.Pins[PinType.OKY1]).SetRange(range.Value, range.Key, SentencesModeType.First);
            }

            foreach (var range in
                this.QSpeechBinFile.Range_2nd.Where(range => range.Key == StepTableType.OKY1)
                    .Where(range => this.BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)))
            {
                ((Pin)this.BaseViewBinFile.Pins[PinType.OKY1]).SetRange(range.Value, range.Key, SentencesModeType.Second);
            }

            // OKY2 and IO3 are then set to -1 on the OKY1 table for both modes. These pins are
            // indexed directly, so the view must contain them.
            foreach (var pinType in new PinType[] { PinType.OKY2 , PinType.IO3 })
            {
                foreach (var sentencesMode in new SentencesModeType[] { SentencesModeType.First, SentencesModeType.Second })
                {
                    ((Pin)this.BaseViewBinFile.Pins[pinType]).SetRange(-1, StepTableType.OKY1, sentencesMode);
                    ((Pin)this.BaseViewBinFile.Pins[pinType]).SetRange(-1, StepTableType.OKY1, sentencesMode);
                }
            }
        }

        /// <summary>
        /// Only the sentence count is capped, at 128. The other limits are int.MaxValue.
        /// </summary>
        protected override int MaxVoiceSectionCount { get { return int.MaxValue; } }

        protected override int MaxMuteSectionCount { get { return int.MaxValue; } }

        protected override int MaxSentenceCount { get { return 128; } }

        protected override int MaxStepCount { get { return int.MaxValue; } }

        /// <summary>
        /// Each read returns a new NY3DB register instance, the same maps the RIFF-based reader
        /// uses.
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
