/*
 * Produces the EV ROM image and bin-file description for an NY3 speech project. The image is a
 * 0x1000-byte header holding two pages of sentence start tables, scale tables and option bytes,
 * followed by 8-byte step records and then aligned voice data. Build validates the project and
 * decides SecondQIO, then encodes voice data first so section addresses and OneWireVoiceAddress
 * exist. It then encodes steps, which assigns step addresses and the one-wire odd and end step
 * addresses that the start tables written next point at, and finally writes scales and options,
 * which both read SecondQIO. GetStepSize predicts the length of the step area that
 * GenerateStep(project) later emits, and voice placement depends on the two agreeing.
 */
#pragma warning disable CS0618

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;

    using Collection;
    using Factory;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.QSpeech.Core.Properties;
    using Quaneno.QSpeech.Core.Rules.NY3;
    using Quaneno.QSpeech.Core.Util;
    using Quaneno.Util;
    using Project;
    using Util;

    /// <summary>
    /// SecondQIO and the three one-wire addresses are instance state written during Build and read
    /// by later stages of the same call.
    /// </summary>
    internal class NY3DBEVGenerater : AbstractNY3CBEVGenerater
    {
        #region Constant

        /// <summary>
        /// Page-one start table: each entry is 2 bytes (START_TABLE_LENGTH), so OKY1 holds 64
        /// entries from 0x00 to 0x7F, OKY2 holds 60 entries from 0x80 to 0xF7, and IO1, IO2, IO3
        /// and POP each hold a single entry.
        /// </summary>
        protected const int ADDRESS_SENTENCE_TABLE_OKY1 = 0x0000;
        protected const int ADDRESS_SENTENCE_TABLE_OKY2 = 0x0080;
        protected const int ADDRESS_SENTENCE_TABLE_IO1 = 0x00F8;
        protected const int ADDRESS_SENTENCE_TABLE_IO2 = 0x00FA;
        protected const int ADDRESS_SENTENCE_TABLE_IO3 = 0x00FC;
        protected const int ADDRESS_SENTENCE_TABLE_POP = 0x00FE;

        /// <summary>
        /// The page-two start table mirrors page one exactly 0x100 bytes higher and is filled from
        /// Sentences_Page2 and the Range_2nd pin settings.
        /// </summary>
        protected const int ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 = 0x0100;
        protected const int ADDRESS_SENTENCE_TABLE_OKY2_PAGE2 = 0x0180;
        protected const int ADDRESS_SENTENCE_TABLE_IO1_PAGE2 = 0x01F8;
        protected const int ADDRESS_SENTENCE_TABLE_IO2_PAGE2 = 0x01FA;
        protected const int ADDRESS_SENTENCE_TABLE_IO3_PAGE2 = 0x01FC;
        protected const int ADDRESS_SENTENCE_TABLE_POP_PAGE2 = 0x01FE;

        /// <summary>
        /// Header layout: option bytes from 0x200 (GenerateOption writes up to 0x21F), QIO scale at
        /// 0x220 or, with SecondQIO, at 0x300, the remaining 5-bit scale from 0x400 and the 6-bit
        /// scale from 0x800.
        /// </summary>
        private const int ADDRESS_OPTION = 0x0200;
        private const int ADDRESS_QIO_SCALE = 0x0220;
        private const int ADDRESS_1_CYCLE_DUAL_SIDE_SCALE = 0x0300;
        private const int ADDRESS_2_CYCLE_DUAL_SIDE_SCALE = 0x0400;
        private const int ADDRESS_2_CYCLE_SINGLE_SIDE_SCALE = 0x0800;
        /// <summary>
        /// Steps begin here because Build places the 0x1000-byte header first; the reserve step
        /// sits at exactly this address, so start-table entries holding this value point at that
        /// empty step.
        /// </summary>
        protected const int ADDRESS_STEP_AND_VOICE_ROM = 0x1000;

        /// <summary>
        /// 步距預設以16為單位
        /// </summary>
        public const int ALIGNMENT_STEP = 16;

        /// <summary>
        /// 一個語音組啟始參數點所佔的空間
        /// </summary>
        protected const int START_TABLE_LENGTH = 2;

        /// <summary>
        /// 一個語音步距的長度
        /// </summary>
        public const int STEP_LENGTH = 8;

        /// <summary>
        /// Step bytes up to this amount are left out by CaculateStepSize(project), which feeds both
        /// the ROM total and the step-count check against MAX_STEP_COUNT.
        /// </summary>
        public const int RESERVE_ROM_SIZE_OF_STEP = 896;
        public const int MAX_STEP_COUNT = 1536;

        #endregion Constant

        #region Data

        /*
         * 為了長度編碼美觀以下採用大驅動
         */

        #region Virtual Mute

        /// <summary>
        /// 自動間隔兩線式虛擬靜音
        /// </summary>
        /// <returns></returns>
        private IEnumerable<byte> GenerateVirtualOneWireOddSection()
        {
            // Odd record of the one-wire pair. Bytes 5 to 7 point at the one-wire mute voice,
            // using the same split as voice steps in GenerateStep; 24 sets bit 3 (the voice marker
            // there) and bit 4 (set there when Invert is None). Example: OneWireVoiceAddress
            // 0x3080 gives 0x3000, so bytes 5 to 7 are 0, 3 and 24. Byte 2 is 0x1F, so the end bit
            // is set, and the value is meaningful only after GenerateVoiceData has run.
            return new List<byte>
            {
                0x1f, 0x1f, 0x1f, 0x0f,
                this.PlaySpeedTable[PlaySpeed.F6700],
                (byte)((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 7 & 31),
                (byte)((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 12 & 31),
                (byte)(24 | ((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 17 & 7)),
            };
        }

        /// <summary>
        /// Even record, written by GenerateStep ahead of each one-wire sentence: compared with the
        /// odd record, it clears bit 4 of byte 2 (the end-step bit) instead of bit 4 of byte 3, and
        /// it uses F12000 rather than F6700.
        /// </summary>
        private IEnumerable<byte> GenerateVirtualOneWireEvenSection()
        {
            return new List<byte>
            {
                0x1f, 0x1f, 0x0f, 0x1f,
                this.PlaySpeedTable[PlaySpeed.F12000],
                (byte)((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 7 & 31),
                (byte)((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 12 & 31),
                (byte)(24 | ((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 17 & 7)),
            };
        }

        /// <summary>
        /// End record, referenced from the first OKY2 start entry in one-wire mode: bytes 2 and 3
        /// are both 0x1F and the play speed is F24000.
        /// </summary>
        private IEnumerable<byte> GenerateVirtualOneWireEndSection()
        {
            return new List<byte>
            {
                0x1f, 0x1f, 0x1f, 0x1f,
                this.PlaySpeedTable[PlaySpeed.F24000],
                (byte)((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 7 & 31),
                (byte)((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 12 & 31),
                (byte)(24 | ((this.OneWireVoiceAddress - ADDRESS_SENTENCE_TABLE_OKY2) >> 17 & 7)),
            };
        }

        /// <summary>
        /// Absolute address of the one-wire mute voice. GenerateVoiceData sets it and the three
        /// one-wire record builders read it, so calling those builders earlier encodes the default
        /// value of 0.
        /// </summary>
        protected int OneWireVoiceAddress { get; private set; }

        /// <summary>
        /// Absolute address of the odd one-wire record, set by AppendOneWireStep; in one-wire mode
        /// the OKY1 start tables on both pages put it before each sentence entry.
        /// </summary>
        protected int OneWireOddStepAddress { get; private set; }

        /// <summary>
        /// Absolute address of the end one-wire record, set by AppendOneWireStep and written to the
        /// first OKY2 entry on both pages in one-wire mode.
        /// </summary>
        protected int OneWireEndStepAddress { get; private set; }

        #endregion

        /// <summary>
        /// Maps a PlaySpeed to the byte stored at position 4 of every step record.
        /// </summary>
        protected PlaySpeedTable_NY3CB PlaySpeedTable { get; }

        internal NY3DBEVGenerater()
        {
            this.PlaySpeedTable = new PlaySpeedTable_NY3CB();
        }

        /// <summary>
        /// Build sets this from NY3DBRule before scales and options are written; it selects the QIO
        /// scale location and length in GenerateScale and decides bit 6 of option byte 3.
        /// </summary>
        protected bool SecondQIO { get; set; }

        #region StepData

        /// <summary>
        /// True only when MotorRecover and PowerOnPlay are both Off; if the project option is not
        /// an NY3Option, both values are null and the result is false.
        /// </summary>
        protected virtual bool IsInsertVirtualMute(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            return new[]
                {
                    option?.MotorRecover?.Value,
                    option?.PowerOnPlay?.Value,
                }.All(item => item == SwitchType.Off);
        }

        /// <summary>
        /// One-wire mode is on when the NY3 option's OneWire is Off. This implementation ignores
        /// stepTableType and gives every table the same answer; the parameter lets an override
        /// decide per table.
        /// </summary>
        protected virtual bool IsOneWire(QSpeechProject project, StepTableType stepTableType)
        {
            var option = project.Option as NY3Option;
            return option != null && option.OneWire?.Value == SwitchType.Off;
        }

        /// <summary>
        /// 自動插音，在Step結尾處插入Mute符號
        /// </summary>
        /// <param name="isEndStep"></param>
        /// <param name="isZeroMute"></param>
        /// <returns></returns>
        protected IEnumerable<byte> GenerateVirtualMuteSection(bool isEndStep = true, bool isZeroMute = false)
        {
            // Byte 2 is 0x1F with the end bit (bit 4) or 0x0F without it. Its low nibble and byte
            // 3's 0x1F equal what GetStepOutput_QIO and GetStepOutput_IO return when every pin is
            // None. Byte 7 is 0x17, so bit 3, the voice marker in GenerateStep, stays clear;
            // isZeroMute only changes byte 5 from 0x1E to 0x1F.
            return new List<byte>
            {
                0x1f, 0x1f, (byte)(isEndStep ? 0x1f : 0x0f), 0x1f,
                this.PlaySpeedTable[PlaySpeed.F24000],
                (byte)(isZeroMute ? 0x1f : 0x1e), 0x1f, 0x17
            };
        }

        #region Step Output Signal
        /// <summary>
        /// Builds the low four bits of step byte 2. A pin's bit stays clear only when its signal is
        /// one of the QIO types listed for it, and is set for None or any other signal. Example:
        /// Pin1 QIO1, Pin2 None, Pin3 QIO6 and Pin5 QIO1 give 2 + 8 = 10.
        /// </summary>
        protected virtual int GetStepOutput_QIO(NY3Step step)
        {
            int value = 0;

            var qioPair = new List<Tuple<PinType, StepOutputSignalType[], byte>>();
            qioPair.Add(Tuple.Create(PinType.Pin1, new[] { StepOutputSignalType.QIO1, StepOutputSignalType.QIO4 }, (byte)1));
            qioPair.Add(Tuple.Create(PinType.Pin2, new[] { StepOutputSignalType.QIO2, StepOutputSignalType.QIO5 }, (byte)2));
            qioPair.Add(Tuple.Create(PinType.Pin3, new[] { StepOutputSignalType.QIO3, StepOutputSignalType.QIO6 }, (byte)4));
            qioPair.Add(Tuple.Create(PinType.Pin5, new[] { StepOutputSignalType.QIO7 }, (byte)8));

            foreach (var item in qioPair)
                if (step.OutputSignal[item.Item1].Value == StepOutputSignalType.None ||
                    item.Item2.All(type => step.OutputSignal[item.Item1].Value != type))
                    value += item.Item3;

            return value;
        }

        /// <summary>
        /// Builds step byte 3. A pin's bit is set when its signal is None or one of the listed
        /// types; Pin5 and Pin0 have empty lists, so their bits are set only for None. Example:
        /// Pin1 QIO4, Pin2 QIO2, Pin3 None, Pin5 None and Pin0 QIO1 give 1 + 4 + 8 = 13.
        /// </summary>
        protected virtual int GetStepOutput_IO(NY3Step step)
        {
            int value = 0;

            var ioPair = new List<Tuple<PinType, StepOutputSignalType[], byte>>();
            ioPair.Add(Tuple.Create(PinType.Pin1, new[] { StepOutputSignalType.QIO4 }, (byte)1));
            ioPair.Add(Tuple.Create(PinType.Pin2, new[] { StepOutputSignalType.QIO5 }, (byte)2));
            ioPair.Add(Tuple.Create(PinType.Pin3, new[] { StepOutputSignalType.QIO6 }, (byte)4));
            ioPair.Add(Tuple.Create(PinType.Pin5, new StepOutputSignalType[0], (byte)8));
            ioPair.Add(Tuple.Create(PinType.Pin0, new StepOutputSignalType[0], (byte)16));

            foreach (var item in ioPair)
                if (step.OutputSignal[item.Item1].Value == StepOutputSignalType.None ||
                    item.Item2.Any(type => step.OutputSignal[item.Item1].Value == type))
                    value += item.Item3;

            return value;
        }
        #endregion  #region Step Output Signal

        /// <summary>
        /// Encodes one sentence as 8-byte records and pads with 0x1F to a 16-byte boundary. The
        /// records may be preceded by a zero mute and an even one-wire record, and by a non-end
        /// mute for the POP sentence. offset is the byte position of this block within the step
        /// area, so each step's Address becomes 0x1000 + offset + its position. A null sentence
        /// yields an empty array.
        /// </summary>
        protected IEnumerable<byte> GenerateStep(NY3Sentence sentence, int offset, bool insertMute, bool insertOneWireSteps)
        {
            var datas = new List<byte>();

            if (sentence != null)
            {
                // Counting starts at 0 here, so after the prefixes this becomes the number of
                // prefix bytes: 16 for the one-wire pair, 8 for the mute, 24 for both.
                var sentenceStepOffset = datas.Count;

                if (insertOneWireSteps)
                {
                    datas.AddRange(this.GenerateVirtualMuteSection(false, true));
                    datas.AddRange(this.GenerateVirtualOneWireEvenSection());
                }

                if (insertMute)
                {
                    datas.AddRange(this.GenerateVirtualMuteSection(false));
                }

                sentenceStepOffset = datas.Count - sentenceStepOffset;

                // Steps without a section get no record, and this loop gives them no address.
                foreach (var step in sentence.Where(step => step.Section?.Value != null))
                {
                    // The address is absolute because offset already counts the reserve step and
                    // earlier blocks, and 0x1000 is where the step area starts in the final image.
                    step.Address = ADDRESS_STEP_AND_VOICE_ROM + offset + datas.Count;

                    var stepRecord = new byte[8];

                    stepRecord[0] = 0x1F;
                    stepRecord[1] = 0x1F;
                    stepRecord[2] = (byte)this.GetStepOutput_QIO(step);
                    // Bit 4 marks the sentence's last step; GetStepOutput_QIO never exceeds 15, so
                    // the addition cannot carry into it.
                    stepRecord[2] += step.IsEndStep ? (byte)(1 << 4) : (byte)0;

                    stepRecord[3] = (byte)this.GetStepOutput_IO(step);
                    // Bytes 0 and 1 are fixed at 0x1F; byte 4 is the play speed code from
                    // PlaySpeedTable.
                    stepRecord[4] = this.PlaySpeedTable[step.PlaySpeed.Value];

                    if (step.Section.Value.SectionType == SectionType.Voice)
                    {
                        // The voice address is stored relative to 0x80 in 128-byte units, split
                        // into 5, 5 and 3 bits, and bit 3 of byte 7 marks a voice. Example:
                        // section Address 0x2080 gives 0x2000, so bytes 5 to 7 are 0, 2 and 8
                        // before the invert bit.
                        stepRecord[5] = (byte)((step.Section.Value.Address - ADDRESS_SENTENCE_TABLE_OKY2) >> 7 & 0x1F);
                        stepRecord[6] = (byte)((step.Section.Value.Address - ADDRESS_SENTENCE_TABLE_OKY2) >> 12 & 0x1F);
                        stepRecord[7] = (byte)((step.Section.Value.Address - ADDRESS_SENTENCE_TABLE_OKY2) >> 17 & 0x7);

                        stepRecord[7] += 1 << 3;
                    }
                    else
                    {
                        // Mute sections encode a length instead of an address, counted down from
                        // 0x100000 with the same split and no voice bit. Example: Mute 0x800 gives
                        // 0xFF780, so bytes 5 to 7 are 0x0F, 0x1F and 7.
                        var actionAddress = 0x100000 - step.Section.Value.Mute.Value - ADDRESS_SENTENCE_TABLE_OKY2;

                        stepRecord[5] = (byte)((actionAddress >> 7) & 0x1F);
                        stepRecord[6] = (byte)((actionAddress >> 12) & 0x1F);
                        stepRecord[7] = (byte)((actionAddress >> 17) & 0x7);
                    }

                    // Bit 4 of byte 7 is set when Invert is None; byte 7 holds at most 15 before
                    // this, so nothing carries.
                    stepRecord[7] += (byte)(((int)step.Invert.Value == (int)StepInvertType.None ? 1 : 0) << 4);

                    datas.AddRange(stepRecord);
                }

                if (sentence.Count > 0)
                {
                    // Moves the first step's address back over the prefix records, so the
                    // sentence's recorded start covers the mute and one-wire prefixes too.
                    // Example: a block at 0x1020 with both prefixes has its first step at 0x1038,
                    // which becomes 0x1020.
                    sentence[0].Address -= sentenceStepOffset;
                }

                // Each sentence block is padded to ALIGNMENT_STEP because GenerateStartTable
                // stores addresses in 16-byte units and drops the low 4 bits.
                while (datas.Count % ALIGNMENT_STEP > 0)
                {
                    datas.Add(0x1F);
                }
            }

            return datas.ToArray();
        }
        #endregion

        #region Start Table

        /// <summary>
        /// Writes page-one start entries from project.Sentences and the Range settings in table
        /// order: OKY1, OKY2, IO1 to IO3, then POP. step1Page1Address and step2Page1Address record
        /// how far OKY1 and OKY2 have written. Each later slot is written only while neither has
        /// reached it, so a long OKY1 table takes over the slots after it. OneWireOddStepAddress
        /// and OneWireEndStepAddress must already be set by GenerateStep(project).
        /// </summary>
        protected virtual void GenerateStartTable_Page1(byte[] data, QSpeechProject project)
        {
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            var anableOneWire = false;

            var option = project.Option as NY3Option;

            if (option != null && option.OneWire?.Value == SwitchType.Off)
                anableOneWire = true;

            var step1Page1Address = ADDRESS_SENTENCE_TABLE_OKY1;

            // Every OKY1 and OKY2 slot starts out holding the reserve step address 0x1000.
            FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_STEP_AND_VOICE_ROM);

            #region OKY1 Table
            if (pins[PinType.Pin0].Range.Enabled)
            {
                for (int index = 0; index < project.Sentences.Items[StepTableType.OK1].SentenceCollection.Count; index++)
                {
                    // Writes indexes 0 through Range.Value inclusive, limited by the number of
                    // sentences; Range.Value 9 with enough sentences gives 10 sentences.
                    if (index > pins[PinType.Pin0].Range.Value)
                        break;

                    if (anableOneWire)
                    {
                        // In one-wire mode each sentence takes two entries: the odd one-wire
                        // record first, then the sentence. Example: index 2 writes the odd entry
                        // at byte 8 and the sentence at (2*2+1)*2 = 10; without one-wire the
                        // sentence goes to byte 4.
                        GenerateStartTable(data, index * 2 * 2, this.OneWireOddStepAddress);

                        step1Page1Address += 2;
                    }

                    GenerateStartTable(data, (index * (anableOneWire ? 2 : 1) + (anableOneWire ? 1 : 0)) * 2, GetStartTableAddress(project.Sentences, StepTableType.OK1, index, ADDRESS_STEP_AND_VOICE_ROM));

                    step1Page1Address += 2;
                }

                // If OKY1 ran past 0x80 but stopped short of IO1, the leftover bytes get 0xFFFF
                // and the OKY2 table is skipped. IO1 is still written because the marker is set to
                // exactly IO1.
                if (step1Page1Address > ADDRESS_SENTENCE_TABLE_OKY2 && step1Page1Address < ADDRESS_SENTENCE_TABLE_IO1)
                {
                    FillStartTable(data, step1Page1Address, ADDRESS_SENTENCE_TABLE_IO1, 0xFFFF);
                    step1Page1Address = ADDRESS_SENTENCE_TABLE_IO1;
                }
            }
            #endregion

            #region OKY2 Table

            var step2Page1Address = ADDRESS_SENTENCE_TABLE_OKY2;

            // OKY2 is written only when OKY1 stayed within its 64 entries.
            if (step1Page1Address <= ADDRESS_SENTENCE_TABLE_OKY2)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, 0xFFFF);

                if (option != null && option.OneWire?.Value == SwitchType.Off)
                {
                    // In one-wire mode OKY2 holds one real entry, the end one-wire record, and the
                    // rest point at the reserve step; step2Page1Address stays at 0x80.
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);
                    this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, this.OneWireEndStepAddress);
                }
                else if (pins[PinType.Pin5].Range.Enabled)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);

                    for (int index = 0; index < project.Sentences.Items[StepTableType.OK2].SentenceCollection.Count; index++)
                    {
                        if (index > pins[PinType.Pin5].Range.Value)
                            break;

                        GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2 + index * 2, GetStartTableAddress(project.Sentences, StepTableType.OK2, index, ADDRESS_STEP_AND_VOICE_ROM));

                        step2Page1Address += 2;
                    }
                }
            }

            #endregion

            #region I/O Table

            var unUsingCounter = 0;
            
            // Limit for cycling unused IO pins through sentences: the OKY2 range when Pin5 has
            // one, otherwise the OKY1 range.
            var unUsingMaxCount = pins[PinType.Pin5].Range.Enabled ? pins[PinType.Pin5].Range.Value : pins[PinType.Pin0].Range.Value;

            // The IO1 slot is written only while neither OKY table has reached 0xF8.
            if (step1Page1Address <= ADDRESS_SENTENCE_TABLE_IO1 && step2Page1Address <= ADDRESS_SENTENCE_TABLE_IO1)
            {
                var address = ADDRESS_STEP_AND_VOICE_ROM;

                if (pins[PinType.Pin1].Range.Enabled)
                {
                    // An enabled pin points at its chosen sentence. In one-wire mode 16 bytes are
                    // added, the size of the zero-mute and even one-wire records that GenerateStep
                    // places before that sentence's steps.
                    address = GetStartTableAddress(project.Sentences, pins[PinType.Pin1].Range.SentenceType.Value, pins[PinType.Pin1].Range.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.Pin1].Range.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }
                else
                {
                    // A pin without a range borrows the sentence at unUsingCounter, from OKY2 if
                    // Pin5 has a range and from OKY1 otherwise.
                    address = this.GetStartTableUnusedValue(project.Sentences, pins[PinType.Pin5].Range.Enabled, unUsingCounter);

                    if (this.IsOneWire(project, pins[PinType.Pin5].Range.Enabled ? StepTableType.OK2 : StepTableType.OK1))
                        address += ALIGNMENT_STEP;

                    unUsingCounter++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1, address);
            }

            if (step1Page1Address <= ADDRESS_SENTENCE_TABLE_IO2 && step2Page1Address <= ADDRESS_SENTENCE_TABLE_IO2)
            {
                var address = ADDRESS_STEP_AND_VOICE_ROM;

                if (pins[PinType.Pin2].Range.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences, pins[PinType.Pin2].Range.SentenceType.Value, pins[PinType.Pin2].Range.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.Pin2].Range.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }
                else
                {
                    // Wraps the counter past the range limit. Example: with limit 1, IO1 takes
                    // index 0, IO2 index 1, and IO3 wraps to index 0.
                    if (unUsingCounter > unUsingMaxCount) unUsingCounter = 0;

                    address = this.GetStartTableUnusedValue(project.Sentences, pins[PinType.Pin5].Range.Enabled, unUsingCounter);

                    if (this.IsOneWire(project, pins[PinType.Pin5].Range.Enabled ? StepTableType.OK2 : StepTableType.OK1))
                        address += ALIGNMENT_STEP;

                    unUsingCounter++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2, address);
            }

            if (step1Page1Address <= ADDRESS_SENTENCE_TABLE_IO3 && step2Page1Address <= ADDRESS_SENTENCE_TABLE_IO3)
            {
                var address = ADDRESS_STEP_AND_VOICE_ROM;

                if (pins[PinType.Pin3].Range.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences, pins[PinType.Pin3].Range.SentenceType.Value, pins[PinType.Pin3].Range.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.Pin3].Range.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }
                else
                {
                    if (unUsingCounter > unUsingMaxCount) unUsingCounter = 0;

                    address = this.GetStartTableUnusedValue(project.Sentences, pins[PinType.Pin5].Range.Enabled, unUsingCounter);

                    if (this.IsOneWire(project, pins[PinType.Pin5].Range.Enabled ? StepTableType.OK2 : StepTableType.OK1))
                        address += ALIGNMENT_STEP;

                    unUsingCounter++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO3, address);
            }
            #endregion

            #region POP Table
            if (step1Page1Address <= ADDRESS_SENTENCE_TABLE_POP && step2Page1Address <= ADDRESS_SENTENCE_TABLE_POP)
            {
                var address = ADDRESS_STEP_AND_VOICE_ROM;
                
                // POP keeps the reserve step address 0x1000 unless a POP sentence is enabled.
                if (project.Sentences.POPSentence.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences, project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, project.Sentences.POPSentence.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, address);
            }
            #endregion
        }

        /// <summary>
        /// Same layout as page one at 0x100 higher, fed by Sentences_Page2 and Range_2nd. Unlike
        /// page one, the default filler is 0xFFFF. IO and POP slots without a range fall back to
        /// borrowed sentences or the reserve step only when ModeSwitch is Off, and otherwise keep
        /// 0xFFFF.
        /// </summary>
        protected virtual void GenerateStartTable_Page2(byte[] data, QSpeechProject project)
        {
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            var anableOneWire = false;

            var option = project.Option as NY3Option;

            if (option != null && option.OneWire?.Value == SwitchType.Off)
                anableOneWire = true;

            var step1Page2Address = ADDRESS_SENTENCE_TABLE_OKY1_PAGE2;

            // OKY1 slots hold 0xFFFF unless Pin0 has a second-mode range; in that case they are
            // refilled with the reserve step address before entries are written.
            FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, 0xFFFF);

            #region OKY1

            if (pins[PinType.Pin0].Range_2nd.Enabled)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);

                for (int index = 0; index < project.Sentences_Page2.Items[StepTableType.OK1].SentenceCollection.Count; index++)
                {
                    if (index > pins[PinType.Pin0].Range_2nd.Value)
                        break;

                    if (anableOneWire)
                    {
                        // Page-two entries add the 0x100 page base, whereas page one's OKY1 base
                        // is 0 and is left out.
                        this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 + index * 2 * 2, this.OneWireOddStepAddress);

                        step1Page2Address += 2;
                    }

                    GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 + (index * (anableOneWire ? 2 : 1) + (anableOneWire ? 1 : 0)) * 2, GetStartTableAddress(project.Sentences_Page2, StepTableType.OK1, index, ADDRESS_STEP_AND_VOICE_ROM));

                    step1Page2Address += 2;
                }

                if (step1Page2Address > ADDRESS_SENTENCE_TABLE_OKY2_PAGE2 && step1Page2Address < ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
                {
                    FillStartTable(data, step1Page2Address, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, 0xFFFF);
                    step1Page2Address = ADDRESS_SENTENCE_TABLE_IO1_PAGE2;
                }
            }

            #endregion

            #region OKY2

            var step2Page2Address = ADDRESS_SENTENCE_TABLE_OKY2_PAGE2;

            if (step1Page2Address <= ADDRESS_SENTENCE_TABLE_OKY2_PAGE2)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, 0xFFFF);

                if (option != null && option.OneWire?.Value == SwitchType.Off)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);
                    this.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, this.OneWireEndStepAddress);
                }
                else if (pins[PinType.Pin5].Range_2nd.Enabled)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);

                    for (int index = 0; index < project.Sentences_Page2.Items[StepTableType.OK2].SentenceCollection.Count; index++)
                    {
                        if (index > pins[PinType.Pin5].Range_2nd.Value)
                            break;

                        GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2 + index * 2, GetStartTableAddress(project.Sentences_Page2, StepTableType.OK2, index, ADDRESS_STEP_AND_VOICE_ROM));

                        step2Page2Address += 2;
                    }
                }
            }

            #endregion

            #region I/O Table

            var unUsingCounter = 0;
            
            var unUsingMaxCount = pins[PinType.Pin5].Range_2nd.Enabled ? pins[PinType.Pin5].Range_2nd.Value : pins[PinType.Pin0].Range_2nd.Value;

            if (step1Page2Address <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2 && step2Page2Address <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
            {
                // The slot starts at 0xFFFF and is replaced by a borrowed sentence only when
                // ModeSwitch is Off.
                var address = 0xFFFF;

                if (pins[PinType.Pin1].Range_2nd.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.Pin1].Range_2nd.SentenceType.Value, pins[PinType.Pin1].Range_2nd.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.Pin1].Range_2nd.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }
                else if (option.ModeSwitch.Value == SwitchType.Off)
                {
                    address = this.GetStartTableUnusedValue(project.Sentences_Page2, pins[PinType.Pin5].Range_2nd.Enabled, unUsingCounter);

                    if (this.IsOneWire(project, pins[PinType.Pin5].Range_2nd.Enabled ? StepTableType.OK2 : StepTableType.OK1))
                        address += ALIGNMENT_STEP;

                    unUsingCounter++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, address);
            }

            if (step1Page2Address <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2 && step2Page2Address <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
            {
                var address = 0xFFFF;

                if (pins[PinType.Pin2].Range_2nd.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.Pin2].Range_2nd.SentenceType.Value, pins[PinType.Pin2].Range_2nd.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.Pin2].Range_2nd.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }
                else if (option.ModeSwitch.Value == SwitchType.Off)
                {
                    if (unUsingCounter > unUsingMaxCount) unUsingCounter = 0;

                    address = this.GetStartTableUnusedValue(project.Sentences_Page2, pins[PinType.Pin5].Range_2nd.Enabled, unUsingCounter);

                    if (this.IsOneWire(project, pins[PinType.Pin5].Range_2nd.Enabled ? StepTableType.OK2 : StepTableType.OK1))
                        address += ALIGNMENT_STEP;

                    unUsingCounter++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2_PAGE2, address);
            }

            if (step1Page2Address <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2 && step2Page2Address <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
            {
                var address = 0xFFFF;

                if (pins[PinType.Pin3].Range_2nd.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.Pin3].Range_2nd.SentenceType.Value, pins[PinType.Pin3].Range_2nd.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, pins[PinType.Pin3].Range_2nd.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }
                else if (option.ModeSwitch.Value == SwitchType.Off)
                {
                    if (unUsingCounter > unUsingMaxCount) unUsingCounter = 0;

                    address = this.GetStartTableUnusedValue(project.Sentences_Page2, pins[PinType.Pin5].Range_2nd.Enabled, unUsingCounter);

                    if (this.IsOneWire(project, pins[PinType.Pin5].Range_2nd.Enabled ? StepTableType.OK2 : StepTableType.OK1))
                        address += ALIGNMENT_STEP;

                    unUsingCounter++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO3_PAGE2, address);
            }
            #endregion

            #region POP
            if (step1Page2Address <= ADDRESS_SENTENCE_TABLE_POP_PAGE2 && step2Page2Address <= ADDRESS_SENTENCE_TABLE_POP_PAGE2)
            {
                // With ModeSwitch Off an unset POP points at the reserve step; otherwise it holds
                // 0xFFFF.
                var address = option.ModeSwitch.Value == SwitchType.Off ? ADDRESS_STEP_AND_VOICE_ROM : 0xFFFF;
                
                if (project.Sentences_Page2.POPSentence.Enabled)
                {
                    address = GetStartTableAddress(project.Sentences_Page2, project.Sentences_Page2.POPSentence.SentenceType.Value, project.Sentences_Page2.POPSentence.Value, ADDRESS_STEP_AND_VOICE_ROM);

                    if (this.IsOneWire(project, project.Sentences_Page2.POPSentence.SentenceType.Value))
                        address += ALIGNMENT_STEP;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP_PAGE2, address);
            }
            #endregion
        }

        /// <summary>
        /// Picks the table an unused IO pin borrows from: OKY2 when that table has a range,
        /// otherwise OKY1. Both branches pass 0x1000 as the last argument, as every start-table
        /// lookup here does.
        /// </summary>
        protected int GetStartTableUnusedValue(Option_Sentence sentence, bool OKY2TableEnabled, int index)
        {
            if (OKY2TableEnabled)
            {
                return GetStartTableAddress(sentence, StepTableType.OK2, index, ADDRESS_STEP_AND_VOICE_ROM);
            }
            else
            {
                //不能用OKY2的起始點
                return GetStartTableAddress(sentence, StepTableType.OK1, index, ADDRESS_STEP_AND_VOICE_ROM);
            }
        }
        #endregion

        #region Option Code


        /// <summary>
        /// Option code for a pin's output type; types missing from PIN_OUTPUT_TYPE_COLLECTION fall
        /// back to Matrix (0x02).
        /// </summary>
        protected int GetValue_OutputType(NY3Pin pin)
        {
            return PIN_OUTPUT_TYPE_COLLECTION[PIN_OUTPUT_TYPE_COLLECTION.ContainsKey(pin.OutputOption.OutputType.Value) ? pin.OutputOption.OutputType.Value : PinOutputType.Matrix];
        }

        /// <summary>
        /// Large-sink bit: 0 for Sink_5mA and 1 for both 20 mA kinds, with Sink_20mA as the
        /// fallback for values not in the table.
        /// </summary>
        protected int GetValue_LargeSink(NY3Pin pin)
        {
            return PIN_LARGE_SINK_COLLECTION[PIN_LARGE_SINK_COLLECTION.ContainsKey(pin.OutputOption.SinkCurrent.Value) ? pin.OutputOption.SinkCurrent.Value : SinkCurrentType.Sink_20mA];
        }

        /// <summary>
        /// Two-bit input code from PIN_INPUT_TYPE_COLLECTION, falling back to Init (0).
        /// </summary>
        protected int GetValue_PL_CDS(NY3Pin pin)
        {
            return PIN_INPUT_TYPE_COLLECTION[PIN_INPUT_TYPE_COLLECTION.ContainsKey(pin.InputOption.InputType.Value) ? pin.InputOption.InputType.Value : PinInputType.Init];
        }

        /// <summary>
        /// 使用 External Resistor -> IO
        /// </summary>
        /// <returns></returns>
        protected int GetValue_IO(NY3Pin pin, NY3Option option = null)
        {
            // Returns 0 when the pin uses PullResister, or when an option is given, MotorRecover
            // is Off and this pin is its input pin; any other case returns 1. GenerateOption
            // passes the option only for Pin5 and Pin3.
            if (pin.IO.Value == PinIoModeType.PullResister)
                return 0;
            else if (option != null)
            {
                if (option.MotorRecover.Value == SwitchType.Off && option.MotorRecover.InputPin.Value == pin.PinType)
                    return 0;
            }

            return 1;
        }

        /// <summary>
        /// Constant-sink bit: 1 for Sink_5mA and Sink_20mA and 0 for Sink_20mA2, with Sink_20mA as
        /// the fallback.
        /// </summary>
        protected int GetValue_OPCMB(NY3Pin pin)
        {
            return PIN_CONSTANT_SINK_COLLECTION[PIN_CONSTANT_SINK_COLLECTION.ContainsKey(pin.OutputOption.SinkCurrent.Value) ? pin.OutputOption.SinkCurrent.Value : SinkCurrentType.Sink_20mA];
        }

        /// <summary>
        /// Returns 0 unless SpecialSC is Off; then it gives 1 for Pin5, 2 for Pin3 and 0 for any
        /// other key. It forms the low two bits of option byte 2.
        /// </summary>
        protected int GetValue_OPOK2VC_OPIO3VC(NY3Option option)
        {
            if (option.SpecialSC.Value == SwitchType.Off)
            {
                if (option.SpecialSC.Key.Value == PinType.Pin5)
                    return 1;
                else if (option.SpecialSC.Key.Value == PinType.Pin3)
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Two-bit field for bits 3 and 4 of option byte 1: with ModeSwitch Off, key Pin1 gives 2,
        /// Pin3 gives 1, and others give 0.
        /// </summary>
        protected int GetValue_PGIN(NY3Option option)
        {
            if (option.ModeSwitch.Value == SwitchType.Off)
            {
                if (option.ModeSwitch.Key.Value == PinType.Pin1)
                    return 2;
                else if (option.ModeSwitch.Key.Value == PinType.Pin3)
                    return 1;
            }

            return 0;
        }

        /// <summary>
        /// Three-bit field for bits 5 to 7 of option byte 1: with ToggleOnOff Off, keys Pin5, Pin1,
        /// Pin2 and Pin3 give 1 to 4; otherwise it is 0.
        /// </summary>
        protected int GetValue_AL(NY3Option option)
        {
            if (option.ToggleOnOff.Value == SwitchType.Off)
            {
                if (option.ToggleOnOff.Key.Value == PinType.Pin5)
                    return 1;
                else if (option.ToggleOnOff.Key.Value == PinType.Pin1)
                    return 2;
                else if (option.ToggleOnOff.Key.Value == PinType.Pin2)
                    return 3;
                else if (option.ToggleOnOff.Key.Value == PinType.Pin3)
                    return 4;
            }

            return 0;
        }

        /// <summary>
        /// Returns 1 only for the pin chosen as the MotorRecover input while MotorRecover is Off.
        /// </summary>
        protected int GetValue_OPRCV(NY3Option option, PinType pin)
        {
            return option.MotorRecover.Value == SwitchType.Off && option.MotorRecover.InputPin.Value == pin ? 1 : 0;
        }

        protected int GetValue_QIO_output(NY3Pin pin)
        {
            return pin.OutputOption.OutputType.Value == PinOutputType.LedDriver ? 1 : 0;
        }

        /// <summary>
        /// With MotorRecover Off, signal High gives 1 and Low gives 2; otherwise 0. The result
        /// lands in bits 6 and 7 of option byte 0xA.
        /// </summary>
        protected int GetValue_QIO2_moto(NY3Option option)
        {
            if (option.MotorRecover.Value == SwitchType.Off)
            {
                if (option.MotorRecover.Signal.Value == RecoverSignalType.High)
                    return 1;
                else if (option.MotorRecover.Signal.Value == RecoverSignalType.Low)
                    return 2;
            }

            return 0;
        }

        protected int GetValue_OPRDM(NY3Pin pin)
        {
            return pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Pulse ? 1 : 0;
        }

        protected int GetValue_OPRU(NY3Pin pin)
        {
            return pin.InputOption.Reset.Value == OKYResetSwitch.Disable ? 1 : 0;
        }

        /// <summary>
        /// Packs three trigger flags: bit 0 when EL is LowLevel, bit 1 when UH is LowFalling, and
        /// bit 2 when RI is HighRising.
        /// </summary>
        private int GetValue_EL_HU_IR(NY3PinTriggerMode triggerMode)
        {
            return (triggerMode.EL.Value == PinTriggerMode1.LowLevel ? 1 : 0) +
                ((triggerMode.UH.Value == PinTriggerMode2.LowFalling ? 1 : 0) << 1) +
                ((triggerMode.RI.Value == PinTriggerMode3.HighRising ? 1 : 0) << 2);
        }

        private int GetValue_FS(DebounceType debounce)
        {
            return debounce == DebounceType.False ? 1 : 0;
        }

        /// <summary>
        /// Returns 1 when no pin uses Sink_20mA2, and 0 as soon as any does; it is added to the
        /// 0x3A base of option byte 0x18.
        /// </summary>
        protected int GetValue_OP_CC(IDictionary<PinType, NY3Pin> pins)
        {
            if (!pins.Any(item => item.Value.OutputOption.SinkCurrent.Value == SinkCurrentType.Sink_20mA2))
                return 1;
            else return 0;
        }

        #endregion

        #region Scale

        /// <summary>
        /// Writes one scale value as two 5-bit bytes, low bits first, and advances address by 2;
        /// bits above the tenth are dropped. Example: 677 becomes 5 then 21.
        /// </summary>
        private void SetScaleCode(IList<byte> data, ref int address, int value)
        {
            data[address++] = (byte)(value & 0x01F);
            data[address++] = (byte)((value >> 5) & 0x01F);
        }
        #endregion

        #region Util

        /// <summary>
        /// Predicts the byte length of one table's step blocks. Per sentence it counts 8 bytes for
        /// the POP mute, 16 for the one-wire prefix, 8 per voice step and 8 per step whose section
        /// has a positive Mute, then rounds up to 16. Example: a one-wire sentence with three voice
        /// steps gives 16 + 24 = 40, padded to 48.
        /// </summary>
        protected int CaculateStepSize(ObservableCollection<NY3Sentence> sentences, bool insertMute, int powerOnPlaySentenceNO, bool isOneWire)
        {
            int stepSize = 0;

            if (sentences != null)
                foreach (var sentence in sentences)
                {
                    if (insertMute && sentence.Index == powerOnPlaySentenceNO)
                        stepSize += 8;

                    if (isOneWire)
                        stepSize += ALIGNMENT_STEP;

                    foreach (var step in sentence.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                            stepSize += 8;

                        //垂直靜音步距
                        if (step.Section.Value.Mute.Value > 0)
                            stepSize += 8;
                    }

                    // The running total is aligned after every sentence, so rounding the total
                    // equals rounding each sentence's own size.
                    stepSize += (stepSize % ALIGNMENT_STEP != 0) ? ALIGNMENT_STEP - stepSize % ALIGNMENT_STEP : 0;//補齊位數。
                }

            return stepSize;
        }

        /// <summary>
        /// Returns only the part of the step area above RESERVE_ROM_SIZE_OF_STEP, or 0. Example: a
        /// step area of 1200 bytes gives 304.
        /// </summary>
        protected int CaculateStepSize(QSpeechProject project)
        {
            var stepSize = this.GetStepSize(project);

            if (stepSize > RESERVE_ROM_SIZE_OF_STEP)
                return stepSize - RESERVE_ROM_SIZE_OF_STEP;
            else return 0;
        }

        /// <summary>
        /// Counts 8-byte records instead of bytes: 2 for the POP mute case, 2 for one-wire, one per
        /// voice step and one per step with a positive Mute. The running count is rounded up to an
        /// even number after each sentence.
        /// </summary>
        protected int CaculateStepCount(ObservableCollection<NY3Sentence> sentences, bool insertMute, int PoPSentenceNO, bool isOneWire)
        {
            var stepCount = 0;

            if (sentences != null)
                foreach (var sentence in sentences)
                {
                    if (insertMute && sentence.Index == PoPSentenceNO)
                        stepCount += 2;

                    if (isOneWire)
                        stepCount += 2;

                    foreach (var step in sentence.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                            stepCount++;

                        //垂直靜音步距
                        if (step.Section.Value.Mute.Value > 0)
                            stepCount++;
                    }

                    if (stepCount % 2 != 0)
                        stepCount++;
                }

            return stepCount;
        }

        /// <summary>
        /// Converts the counted excess into records: one 16-byte unit is removed first, then the
        /// rest is divided by STEP_LENGTH. Example: 304 bytes gives (304 - 16) / 8 = 36.
        /// </summary>
        protected int CaculateStepCount(QSpeechProject project)
        {
            var stepSize = this.CaculateStepSize(project);

            if (stepSize != 0)
                stepSize -= ALIGNMENT_STEP;

            return stepSize / STEP_LENGTH;
        }

        /// <summary>
        /// Builds the empty step written first at 0x1000, the end, zero-mute variant padded with
        /// 0xFF to 16 bytes; start-table slots without a sentence point here.
        /// </summary>
        protected IEnumerable<byte> GenerateReserveStep()
        {
            var datas = new List<byte>();

            datas.AddRange(this.GenerateVirtualMuteSection(true, true));

            while (datas.Count % ALIGNMENT_STEP > 0)
                datas.Add(0xFF);

            return datas.ToArray();
        }

        /// <summary>
        /// Predicts the length that GenerateStep(project) emits, which GenerateVoiceData uses to
        /// place voice data, so both must change together. It sums enabled tables on both pages and
        /// adds the two one-wire records, each padded to 16. It then adds 16 for the reserve step
        /// when the total is above zero and rounds up to the chip's VoiceLengthAligment. Example:
        /// 96 bytes of sentences with one-wire gives 128, then 144, then 192 if the alignment is
        /// 64.
        /// </summary>
        protected virtual int GetStepSize(QSpeechProject project)
        {
            var size = project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => this.CaculateStepSize(kvp.Value.SentenceCollection, this.IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key, project.Sentences.POPSentence.Value, this.IsOneWire(project, kvp.Key)));

            size += project.Sentences_Page2.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => this.CaculateStepSize(kvp.Value.SentenceCollection, this.IsInsertVirtualMute(project) && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key, project.Sentences_Page2.POPSentence.Value, this.IsOneWire(project, kvp.Key)));

            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.Off)
            {
                for (int counter = 0; counter < 2; counter++)
                {
                    size += STEP_LENGTH;
                    size += (size % ALIGNMENT_STEP != 0) ? ALIGNMENT_STEP - size % ALIGNMENT_STEP : 0;//補齊位數。
                }
            }

            if (size > 0)
                size += NY3DBEVGenerater.ALIGNMENT_STEP;

            size += size % project.Chip.VoiceLengthAligment != 0 ? project.Chip.VoiceLengthAligment - size % project.Chip.VoiceLengthAligment : 0;

            return size;
        }

        /// <summary>
        /// Builds a pin's trigger byte. The low nibble comes from the primary trigger mode, with
        /// the debounce flag at bit 3, and the mode-switch pin stops there. Other pins get a high
        /// nibble from the second-mode settings when modeSwitch is true, otherwise a copy of the
        /// primary ones. Example: EL LowLevel, RI HighRising and debounce False in both modes give
        /// 13 + 80 + 128 = 221.
        /// </summary>
        protected int OptionCode_TriggerMode(NY3Pin pin, bool isModeSwitchPin, bool modeSwitch)
        {
            var value = GetValue_EL_HU_IR(pin.InputOption.TriggerMode);
            value += GetValue_FS(pin.InputOption.Debounce.Value) << 3;

            if (isModeSwitchPin)
                return value;

            var triggerMode = modeSwitch ? pin.InputOption_2nd.TriggerMode : pin.InputOption.TriggerMode;
            var debounceType = modeSwitch ? pin.InputOption_2nd.Debounce : pin.InputOption.Debounce;

            value += GetValue_EL_HU_IR(triggerMode) << 4;
            value += GetValue_FS(debounceType.Value) << 7;

            return value;
        }

        /// <summary>
        /// Emits the whole step area in the order the start tables and GetStepSize assume: reserve
        /// step, page-one tables, page-two tables, the one-wire odd and end records, then 0x1F
        /// padding to VoiceLengthAligment. datas.Count is passed as offset, so every step Address
        /// is absolute once the area follows the 0x1000-byte header.
        /// </summary>
        protected virtual IEnumerable<byte> GenerateStep(QSpeechProject project)
        {
            var datas = new List<byte>();

            datas.AddRange(this.GenerateReserveStep()); // Empty Step

            // Page 1
            foreach (var kvp in project.Sentences.Items)
                if (kvp.Value.Enabled)
                    foreach (var sentence in kvp.Value.SentenceCollection)
                    {
                        // The mute prefix goes only on the POP sentence of the POP table, and only
                        // when IsInsertVirtualMute holds.
                        var insertMute = this.IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key && project.Sentences.POPSentence.Value == sentence.Index;

                        datas.AddRange(this.GenerateStep(sentence, datas.Count, insertMute, this.IsOneWire(project, kvp.Key)));
                    }

            // Page 2
            foreach (var kvp in project.Sentences_Page2.Items)
                if (kvp.Value.Enabled)
                    foreach (var sentence in kvp.Value.SentenceCollection)
                    {
                        var insertMute = this.IsInsertVirtualMute(project) && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key && project.Sentences_Page2.POPSentence.Value == sentence.Index;

                        datas.AddRange(this.GenerateStep(sentence, datas.Count, insertMute, this.IsOneWire(project, kvp.Key)));
                    }

            this.AppendOneWireStep(project, datas);

            while (datas.Count % project.Chip.VoiceLengthAligment > 0)
                datas.Add(0x1F);

            return datas.ToArray();
        }

        /// <summary>
        /// Appends the odd and end one-wire records, each padded with 0x1F to 16 bytes, and stores
        /// their absolute addresses for the start tables; nothing is added when OneWire is not Off.
        /// </summary>
        protected void AppendOneWireStep(QSpeechProject project, List<byte> buffer)
        {
            //兩線自動間隔語音
            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.Off)
            {
                OneWireOddStepAddress = ADDRESS_STEP_AND_VOICE_ROM + buffer.Count;

                buffer.AddRange(this.GenerateVirtualOneWireOddSection());

                while (buffer.Count % ALIGNMENT_STEP > 0)
                    buffer.Add(0x1F);

                OneWireEndStepAddress = ADDRESS_STEP_AND_VOICE_ROM + buffer.Count;

                buffer.AddRange(this.GenerateVirtualOneWireEndSection());

                while (buffer.Count % ALIGNMENT_STEP > 0)
                    buffer.Add(0x1F);
            }
        }
        #endregion Util

        #endregion Data

        #region Generate

        /// <summary>
        /// Hides the base method so that Build writes page one and then page two into the same
        /// header buffer.
        /// </summary>
        private new void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            this.GenerateStartTable_Page1(data, project);
            this.GenerateStartTable_Page2(data, project);
        }

        /// <summary>
        /// Packs project options and pin settings into the option bytes from 0x200 to 0x21F. Fields
        /// are combined by addition, which acts as OR because each field occupies its own bits, so
        /// changing a field's width means checking the neighbouring shifts.
        /// </summary>
        protected virtual void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            // Base 0x06 keeps bits 1 and 2 set; PWM_75Hz adds bits 0 and 6, LVR On adds bits 3 and
            // 4, and ModeSwitch Off adds bit 5.
            data[ADDRESS_OPTION] = 0x06;
            data[ADDRESS_OPTION] += (byte)(option.PWM.Value == PWMTypes.PWM_75Hz ? 1 << 0 : 0);
            data[ADDRESS_OPTION] += (byte)(option.PWM.Value == PWMTypes.PWM_75Hz ? 1 << 6 : 0);
            data[ADDRESS_OPTION] += (byte)(option.LVR.Value == SwitchType.On ? 0x18 : 0);
            data[ADDRESS_OPTION] += (byte)(option.ModeSwitch.Value == SwitchType.Off ? 1 << 5 : 0);//D[7:5] = 001 -> 选择兩组触发事件组（主事件组和次事件组）

            data[ADDRESS_OPTION + 0x1] = 0x01;
            // Bits 1 and 2 are cleared when the mode-switch key is Pin1 or Pin3 respectively;
            // otherwise each is set.
            data[ADDRESS_OPTION + 0x1] += (byte)(option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == PinType.Pin1 ? 0 : 1 << 1);
            data[ADDRESS_OPTION + 0x1] += (byte)(option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == PinType.Pin3 ? 0 : 1 << 2);
            data[ADDRESS_OPTION + 0x1] += (byte)(this.GetValue_PGIN(option) << 3);
            data[ADDRESS_OPTION + 0x1] += (byte)(this.GetValue_AL(option) << 5);

            data[ADDRESS_OPTION + 0x2] = (byte)this.GetValue_OPOK2VC_OPIO3VC(option);
            // Bit 2 is clear only when ToggleOnOff and PauseResume are both something other than
            // Off.
            data[ADDRESS_OPTION + 0x2] += (byte)((option.ToggleOnOff.Value != SwitchType.Off && option.PauseResume.Value != SwitchType.Off ? 0 : 1) << 2);
            data[ADDRESS_OPTION + 0x2] += (byte)((option.PowerOnLoop.Value == SwitchType.Off ? 1 : 0) << 3);
            data[ADDRESS_OPTION + 0x2] += (byte)((option.PowerOnPlay.Value == SwitchType.Off ? 1 : 0) << 4);
            data[ADDRESS_OPTION + 0x2] += (byte)((option.KeyPriority.Value == KeyPriorityType.ResumeFrameModel ? 1 : 0) << 5);
            data[ADDRESS_OPTION + 0x2] += (byte)((option.MotorRecover.Value == SwitchType.Off ? 1 : 0) << 6);
            data[ADDRESS_OPTION + 0x2] += (byte)((option.PauseResume.Value == SwitchType.On ? 1 : 0) << 7);

            // Pin0 byte: input code in bits 0-1, IO in bit 2, constant sink in bit 3, internal
            // feedback in bits 4 and 5, bit 6 set when SecondQIO is false, and large sink in bit
            // 7.
            data[ADDRESS_OPTION + 0x3] = (byte)this.GetValue_PL_CDS(pins[PinType.Pin0]);
            data[ADDRESS_OPTION + 0x3] += (byte)(this.GetValue_IO(pins[PinType.Pin0], null) << 2);
            data[ADDRESS_OPTION + 0x3] += (byte)(this.GetValue_OPCMB(pins[PinType.Pin0]) << 3);
            data[ADDRESS_OPTION + 0x3] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Disable ? 0 : 1) << 4);
            data[ADDRESS_OPTION + 0x3] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Pin1 ? 0 : 1) << 5);
            data[ADDRESS_OPTION + 0x3] += (byte)((this.SecondQIO ? 0 : 1) << 6);
            data[ADDRESS_OPTION + 0x3] += (byte)(this.GetValue_LargeSink(pins[PinType.Pin0]) << 7);

            // Pin5 byte matches the Pin0 byte in bits 0-3, then holds internal feedback in bit 4
            // (clear only for Pin4), the motor-recover input in bit 5 and large sink in bit 6.
            data[ADDRESS_OPTION + 0x4] = (byte)this.GetValue_PL_CDS(pins[PinType.Pin5]);
            data[ADDRESS_OPTION + 0x4] += (byte)(this.GetValue_IO(pins[PinType.Pin5], option) << 2);
            data[ADDRESS_OPTION + 0x4] += (byte)(this.GetValue_OPCMB(pins[PinType.Pin5]) << 3);
            data[ADDRESS_OPTION + 0x4] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Pin4 ? 0 : 1) << 4);
            data[ADDRESS_OPTION + 0x4] += (byte)(this.GetValue_OPRCV(option, PinType.Pin5) << 5);
            data[ADDRESS_OPTION + 0x4] += (byte)(this.GetValue_LargeSink(pins[PinType.Pin5]) << 6);

            // Pin1 and Pin2 share this byte, one nibble each, laid out like the low nibble of the
            // Pin0 byte.
            data[ADDRESS_OPTION + 0x5] = (byte)this.GetValue_PL_CDS(pins[PinType.Pin1]);
            data[ADDRESS_OPTION + 0x5] += (byte)(this.GetValue_IO(pins[PinType.Pin1], null) << 2);
            data[ADDRESS_OPTION + 0x5] += (byte)(this.GetValue_OPCMB(pins[PinType.Pin1]) << 3);
            data[ADDRESS_OPTION + 0x5] += (byte)(this.GetValue_PL_CDS(pins[PinType.Pin2]) << 4);
            data[ADDRESS_OPTION + 0x5] += (byte)(this.GetValue_IO(pins[PinType.Pin2], null) << 6);
            data[ADDRESS_OPTION + 0x5] += (byte)(this.GetValue_OPCMB(pins[PinType.Pin2]) << 7);

            // The Pin3 byte also carries the large-sink bits of Pin1, Pin2 and Pin3 in bits 5 to
            // 7.
            data[ADDRESS_OPTION + 0x6] = (byte)this.GetValue_PL_CDS(pins[PinType.Pin3]);
            data[ADDRESS_OPTION + 0x6] += (byte)(this.GetValue_IO(pins[PinType.Pin3], option) << 2);
            data[ADDRESS_OPTION + 0x6] += (byte)(this.GetValue_OPCMB(pins[PinType.Pin3]) << 3);
            data[ADDRESS_OPTION + 0x6] += (byte)(this.GetValue_OPRCV(option, PinType.Pin3) << 4);
            data[ADDRESS_OPTION + 0x6] += (byte)(this.GetValue_LargeSink(pins[PinType.Pin1]) << 5);
            data[ADDRESS_OPTION + 0x6] += (byte)(this.GetValue_LargeSink(pins[PinType.Pin2]) << 6);
            data[ADDRESS_OPTION + 0x6] += (byte)(this.GetValue_LargeSink(pins[PinType.Pin3]) << 7);

            data[ADDRESS_OPTION + 0x7] = (byte)this.GetValue_OutputType(pins[PinType.Pin0]);

            // Output codes reach 0x10 and so use bits 0 to 4; the LedDriver flag goes in bit 5 of
            // the Pin5, Pin3, Pin2 and Pin1 bytes.
            data[ADDRESS_OPTION + 0x8] = (byte)this.GetValue_OutputType(pins[PinType.Pin5]);
            data[ADDRESS_OPTION + 0x8] += (byte)(this.GetValue_QIO_output(pins[PinType.Pin5]) << 5);

            data[ADDRESS_OPTION + 0x9] = (byte)this.GetValue_OutputType(pins[PinType.Pin3]);
            data[ADDRESS_OPTION + 0x9] += (byte)(this.GetValue_QIO_output(pins[PinType.Pin3]) << 5);

            data[ADDRESS_OPTION + 0xA] = (byte)this.GetValue_OutputType(pins[PinType.Pin2]);
            data[ADDRESS_OPTION + 0xA] += (byte)(this.GetValue_QIO_output(pins[PinType.Pin2]) << 5);
            data[ADDRESS_OPTION + 0xA] += (byte)(this.GetValue_QIO2_moto(option) << 6);

            data[ADDRESS_OPTION + 0xB] = (byte)this.GetValue_OutputType(pins[PinType.Pin1]);
            data[ADDRESS_OPTION + 0xB] += (byte)(this.GetValue_QIO_output(pins[PinType.Pin1]) << 5);

            // With ModeSwitch Off the second-mode POP interrupt feeds bit 7; bit 6 always takes
            // the primary setting.
            var popInterrupt = option.ModeSwitch.Value == SwitchType.Off ? option.POPInterrupt_2nd.Value : option.POPInterrupt.Value;

            // The random table, pulse triggers of Pin0 and Pin5, the OKY reset settings, the OKY1
            // sentence source and the two POP interrupt flags share byte 0xC, one bit each.
            data[ADDRESS_OPTION + 0xC] = (byte)(option.TableRandom.Value == SwitchType.On ? 1 << 0 : 0);
            data[ADDRESS_OPTION + 0xC] += (byte)(this.GetValue_OPRDM(pins[PinType.Pin0]) << 1);
            data[ADDRESS_OPTION + 0xC] += (byte)(this.GetValue_OPRDM(pins[PinType.Pin5]) << 2);
            data[ADDRESS_OPTION + 0xC] += (byte)(this.GetValue_OPRU(pins[PinType.Pin0]) << 3);
            data[ADDRESS_OPTION + 0xC] += (byte)(this.GetValue_OPRU(pins[PinType.Pin5]) << 4);
            data[ADDRESS_OPTION + 0xC] += (byte)((option.OKY1Sentence.Value == OKYSentenceType.OKY2Value ? 1 : 0) << 5);
            data[ADDRESS_OPTION + 0xC] += (byte)((option.POPInterrupt.Value == SwitchType.On ? 1 : 0) << 6);
            data[ADDRESS_OPTION + 0xC] += (byte)((popInterrupt == SwitchType.On ? 1 : 0) << 7);

            data[ADDRESS_OPTION + 0xD] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin0], false, option.ModeSwitch.Value == SwitchType.Off);
            data[ADDRESS_OPTION + 0xE] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin5], false, option.ModeSwitch.Value == SwitchType.Off);
            data[ADDRESS_OPTION + 0xF] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin1], option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == PinType.Pin1, option.ModeSwitch.Value == SwitchType.Off);
            data[ADDRESS_OPTION + 0x10] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin2], false, option.ModeSwitch.Value == SwitchType.Off);
            data[ADDRESS_OPTION + 0x11] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin3], option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == PinType.Pin3, option.ModeSwitch.Value == SwitchType.Off);

            // The OKY1 table size is stored as 0x80 minus the entry count, doubled in one-wire
            // mode because each sentence then uses two entries. Example: Range 9 with one-wire
            // gives 0x80 - 20 = 108. A disabled range gives 0 here and 127 for the second-mode
            // byte that follows.
            data[ADDRESS_OPTION + 0x12] = pins[PinType.Pin0].Range.Enabled ? (byte)(ADDRESS_SENTENCE_TABLE_OKY2 - ((pins[PinType.Pin0].Range.Value + 1) * (option.OneWire.Value == SwitchType.Off ? 2 : 1))) : (byte)0;
            data[ADDRESS_OPTION + 0x13] = option.ModeSwitch.Value == SwitchType.Off && pins[PinType.Pin0].Range_2nd.Enabled ? (byte)(ADDRESS_SENTENCE_TABLE_OKY2 - ((pins[PinType.Pin0].Range_2nd.Value + 1) * (option.OneWire.Value == SwitchType.Off ? 2 : 1))) : (byte)127;

            // The OKY2 count is stored in the low six bits as 64 minus the entry count, or 63 when
            // Pin5 has no range; the LVR block below fills the top two bits. Example: Range 3
            // gives 60.
            data[ADDRESS_OPTION + 0x14] = pins[PinType.Pin5].Range.Enabled ? (byte)(64 - (pins[PinType.Pin5].Range.Value + 1)) : (byte)63;

            #region OKY2 and PWM_75Hz LVR
            // When LVR is Off, LVRVoltage sets bits 6-7 of byte 0x14 and bit 7 of byte 0x12, and
            // the masks clear those bits first. Example: V_22 with Range 3 turns 60 into 60 | 0x80
            // = 188.
            if (option.LVR.Value == SwitchType.Off)
            {
                switch (option.LVRVoltage.Value)
                {
                    default:
                        data[ADDRESS_OPTION + 0x14] &= 0x3F;
                        data[ADDRESS_OPTION + 0x14] |= 0x00;
                        data[ADDRESS_OPTION + 0x12] &= 0x7F;
                        break;
                    case VoltageType.V_23:
                        data[ADDRESS_OPTION + 0x14] &= 0x3F;
                        data[ADDRESS_OPTION + 0x14] |= 0x40;
                        data[ADDRESS_OPTION + 0x12] &= 0x7F;
                        break;
                    case VoltageType.V_22:
                        data[ADDRESS_OPTION + 0x14] &= 0x3F;
                        data[ADDRESS_OPTION + 0x14] |= 0x80;
                        data[ADDRESS_OPTION + 0x12] &= 0x7F;
                        break;
                    case VoltageType.V_21:
                        data[ADDRESS_OPTION + 0x14] &= 0x3F;
                        data[ADDRESS_OPTION + 0x14] |= 0xC0;
                        data[ADDRESS_OPTION + 0x12] &= 0x7F;
                        break;
                    case VoltageType.V_20:
                        data[ADDRESS_OPTION + 0x14] &= 0x3F;
                        data[ADDRESS_OPTION + 0x14] |= 0x00;
                        data[ADDRESS_OPTION + 0x12] &= 0x7F;
                        data[ADDRESS_OPTION + 0x12] |= 0x80;
                        break;
                    case VoltageType.V_19:
                        data[ADDRESS_OPTION + 0x14] &= 0x3F;
                        data[ADDRESS_OPTION + 0x14] |= 0x40;
                        data[ADDRESS_OPTION + 0x12] &= 0x7F;
                        data[ADDRESS_OPTION + 0x12] |= 0x80;
                        break;
                }
            }
            #endregion OKY2 and PWM_75Hz LVR

            // The second-mode OKY2 count uses the same encoding, with PWMAntiNoise choosing its
            // top two bits.
            data[ADDRESS_OPTION + 0x15] = option.ModeSwitch.Value == SwitchType.Off && pins[PinType.Pin5].Range_2nd.Enabled ? (byte)(64 - (pins[PinType.Pin5].Range_2nd.Value + 1)) : (byte)63;
            switch (option.PWMAntiNoise.Value)
            {
                case Decibel.Db_60: data[ADDRESS_OPTION + 0x15] &= 0x3F; data[ADDRESS_OPTION + 0x15] |= 0x80; break;
                case Decibel.Db_30: data[ADDRESS_OPTION + 0x15] &= 0x3F; data[ADDRESS_OPTION + 0x15] |= 0x40; break;
                default: data[ADDRESS_OPTION + 0x15] &= 0x3F; data[ADDRESS_OPTION + 0x15] |= 0x00; break;
            }

            data[ADDRESS_OPTION + 0x16] = 0x00; // Resert Debounce Timer for Pin change

            // Byte 0x17 depends only on whether Pin0 or Pin5 triggers by Pulse.
            if (pins[PinType.Pin0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Pulse ||
                pins[PinType.Pin5].InputOption.TriggerFunction.Value == PinTriggerFunciton.Pulse)
                data[ADDRESS_OPTION + 0x17] = 108;
            else data[ADDRESS_OPTION + 0x17] = 76;

            data[ADDRESS_OPTION + 0x18] = 0x3A;
            data[ADDRESS_OPTION + 0x18] += (byte)this.GetValue_OP_CC(pins);

            data[ADDRESS_OPTION + 0x18] += (byte)((option.VDD.Value == VoltageType.V_3 ? 1 : 0) << 2);

            data[ADDRESS_OPTION + 0x19] = 0x07;
            data[ADDRESS_OPTION + 0x19] += (byte)((option.AntiNoise.Value == SwitchType.Off ? 1 : 0) << 7);

            // Low byte of the POP slot address, giving 0xFE when OneWire is Off and 0xFF
            // otherwise.
            data[ADDRESS_OPTION + 0x1D] = (byte)(ADDRESS_SENTENCE_TABLE_POP + (option.OneWire.Value == SwitchType.Off ? 0 : 1));
            data[ADDRESS_OPTION + 0x1E] = 0x76;
            data[ADDRESS_OPTION + 0x1F] = ADDRESS_SENTENCE_TABLE_OKY2;
        }
        /// <summary>
        /// Scale series passed to both scale lookups; derived generators can override it.
        /// </summary>
        protected virtual Quaneno.Core.ChipSeries ScaleSeries => (Quaneno.Core.ChipSeries)0x3007;
        /// <summary>
        /// Copies the 5-bit scale in two parts. The first qioScaleCount * qioScaleLength values go
        /// to the QIO area, in groups of 15 at 0x220, or groups of 8 at 0x300 with SecondQIO, and
        /// the rest continue at 0x400. The 6-bit scale is then written from 0x800, two bytes per
        /// value.
        /// </summary>
        private void GenerateScale(byte[] data)
        {
            var scaleData = NY3DBOTPGenerater.GetScale_5Bits(this.ScaleSeries);

            var qioScaleAddress = this.SecondQIO ? ADDRESS_1_CYCLE_DUAL_SIDE_SCALE : ADDRESS_QIO_SCALE;
            // The QIO table's second dimension for this series decides how many 5-bit values
            // belong to the QIO area.
            var qioScaleCount = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(this.ScaleSeries)[ScaleType.QIO].GetLength(1);
            var qioScaleLength = this.SecondQIO ? 8 : 15;

            for (int index = 0; index < qioScaleCount * qioScaleLength; index++)
            {
                this.SetScaleCode(data, ref qioScaleAddress, scaleData[index]);
            }

            var dualSideScaleAddress = ADDRESS_2_CYCLE_DUAL_SIDE_SCALE;

            for (int index = (qioScaleCount) * qioScaleLength; index < scaleData.Length; index++)
            {
                this.SetScaleCode(data, ref dualSideScaleAddress, scaleData[index]);
            }

            scaleData = NY3DBOTPGenerater.GetScale_6Bits(this.ScaleSeries);

            var twoCycleScaleAddress = ADDRESS_2_CYCLE_SINGLE_SIDE_SCALE;

            foreach (int item in scaleData)
            {
                this.SetScaleCode(data, ref twoCycleScaleAddress, item);
            }
        }

        /// <summary>
        /// Converts a step into the bin-file description: a one-based sentence number, section type
        /// 0 for voice and 1 otherwise, and enum descriptions for the invert setting and each pin's
        /// output signal.
        /// </summary>
        private NY3DBStep GetStep(NY3Step step)
        {
            return new NY3DBStep()
            {
                Sentence = step.SentenceNO + 1,
                SectionType = (byte)(step.Section.Value.SectionType == SectionType.Voice ? 0 : 1),
                SectionIndex = step.Section.Value.Index,
                PlaySpeed = (int)step.PlaySpeed.Value,
                IsEnd = step.IsEndStep,
                Invert = step.Invert.Value.GetDescription(),
                OutputSignal =
                {
                    [PinType.Pin0] = step.OutputSignal[PinType.Pin0].Value.GetDescription(),
                    [PinType.Pin1] = step.OutputSignal[PinType.Pin1].Value.GetDescription(),
                    [PinType.Pin2] = step.OutputSignal[PinType.Pin2].Value.GetDescription(),
                    [PinType.Pin3] = step.OutputSignal[PinType.Pin3].Value.GetDescription(),
                    [PinType.Pin5] = step.OutputSignal[PinType.Pin5].Value.GetDescription(),
                }
            };
        }

        #endregion

        #region Util
        /// <summary>
        /// Lays out voice sections directly after the predicted step area. Each section's Address
        /// is set to its absolute position, then its EV data is appended and padded with 0xFF to
        /// VoiceLengthAligment. In one-wire mode the mute resource follows, and its start becomes
        /// OneWireVoiceAddress. Example: address 0x1000 and a 192-byte step area put the first
        /// section at 0x10C0.
        /// </summary>
        protected override byte[] GenerateVoiceData(QSpeechProject project, int address)
        {
            address += this.GetStepSize(project);

            var datas = new List<byte>();

            foreach (NY3Section section in project.VoiceSection.Items)
            {
                section.Address = address + datas.Count;

                datas.AddRange(section.EncodeData_EV);

                while (datas.Count % project.Chip.VoiceLengthAligment > 0)
                    datas.Add(0xFF);
            }

            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.Off)
            {
                this.OneWireVoiceAddress = address + datas.Count;

                datas.AddRange(Properties.Resources.NY3D_Mute_Section_EvData);

                while (datas.Count % project.Chip.VoiceLengthAligment > 0)
                    datas.Add(0xFF);
            }

            return datas.ToArray();
        }

        /// <summary>
        /// Stores a start-table value in 16-byte units as two 5-bit bytes, so only bits 4 to 13
        /// survive and values must be 16-byte aligned. Example: 0x1000 becomes 0 then 8.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, int address, int value)
        {
            data[address] = (byte)((value >> 4) & 0x01F);

            data[address + 1] = (byte)((value >> 9) & 0x01F);
        }
        #endregion


        /// <summary>
        /// After the base checks, throws on the first rule the project breaks. The checks cover:
        /// sentence counts in enabled page-one tables, the total step count, Pin0, Pin5 and Pin1 to
        /// Pin3 ranges in both modes, both POP settings, matching Pin0 and Pin5 ranges across modes
        /// when ModeSwitch and TableRandom are Off, OK1 and OK2 counts on both pages, and the step
        /// output signals.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            base.CheckProjectForBuild(project);

            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            foreach (var stepTable in project.Sentences.Items.Where(stepTable => stepTable.Value.Enabled))
            {
                if (stepTable.Value.SentenceCount > stepTable.Value.MaxSentenceCount)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, $"{stepTable.Value.MaxSentenceCount}"));
                }
            }

            // The limit applies only to records beyond the reserved area, as computed by
            // CaculateStepCount(project).
            if (CaculateStepCount(project) > MAX_STEP_COUNT)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, MAX_STEP_COUNT));
            }

            //檢查mode switch set to 00 or 11, pin0 pin5 NextPlay and BreakPlay
            var pin_BackUp_Restore = new PinType[]
            {
                PinType.Pin0, PinType.Pin5,
            };

            foreach (var pinType in pin_BackUp_Restore)
            {
                if (!CheckForSetneceRange(pins[pinType].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[pinType].Text, pins[pinType].InputOption.TriggerFunction.List[pins[pinType].InputOption.TriggerFunction.Value].Text, string.Empty));
                }

                if (!CheckForSetneceRange(pins[pinType].Range_2nd))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[pinType].Text, pins[pinType].InputOption.TriggerFunction.List[pins[pinType].InputOption.TriggerFunction.Value].Text, " (2nd Mode)"));
                }
            }

            var pin_SwitchRange = new PinType[]
            {
                PinType.Pin1, PinType.Pin2, PinType.Pin3,
            };

            foreach (var pinType in pin_SwitchRange)
            {
                if (!CheckForSetneceRange(pins[pinType].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[pinType].Text, string.Empty));
                }

                if (!CheckForSetneceRange(pins[pinType].Range_2nd))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[pinType].Text, " (2nd Mode)"));
                }
            }

            if (!CheckForSetneceRange(project.Sentences.POPSentence))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", string.Empty));
            }

            if (!CheckForSetneceRange(project.Sentences_Page2.POPSentence))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", " (2nd Mode)"));
            }

            // With ModeSwitch and TableRandom both Off, Pin0 and Pin5 must use the same range in
            // both modes.
            if (option.ModeSwitch.Value == SwitchType.Off && option.TableRandom.Value == SwitchType.Off)
            {
                if (project.Pins[PinType.Pin0].Range.Value != project.Pins[PinType.Pin0].Range_2nd.Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0003));
                }

                if (project.Pins[PinType.Pin5].Range.Value != project.Pins[PinType.Pin5].Range_2nd.Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0003));
                }
            }

            if (project.Sentences[StepTableType.OK1].Enabled &&
                project.Sentences[StepTableType.OK1].SentenceCount > project.Sentences[StepTableType.OK1].MaxSentenceCount
                )
            {
                // The message quotes 64 for OKY1Value and 0x80 (128) for OKY2Value; other
                // OKY1Sentence values raise nothing in this block.
                if (option.OKY1Sentence.Value == OKYSentenceType.OKY1Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, 64, "OKY1", string.Empty));
                }
                else if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, ADDRESS_SENTENCE_TABLE_OKY2, "OKY1", string.Empty));
                }
            }

            if (project.Sentences_Page2[StepTableType.OK1].Enabled &&
                project.Sentences_Page2[StepTableType.OK1].SentenceCount > project.Sentences_Page2[StepTableType.OK1].MaxSentenceCount
                )
            {
                if (option.OKY1Sentence.Value == OKYSentenceType.OKY1Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, 64, "OKY1", " (2nd Mode)"));
                }
                else if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, ADDRESS_SENTENCE_TABLE_OKY2, "OKY1", " (2nd Mode)"));
                }
            }

            if (project.Sentences[StepTableType.OK2].Enabled &&
                project.Sentences[StepTableType.OK2].SentenceCount > project.Sentences[StepTableType.OK2].MaxSentenceCount
                )
            {
                if (option.OKY1Sentence.Value == OKYSentenceType.OKY1Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, 64, "OKY2", string.Empty));
                }
                else if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, ADDRESS_SENTENCE_TABLE_OKY2, "OKY2", string.Empty));
                }
            }

            if (project.Sentences_Page2[StepTableType.OK2].Enabled &&
                project.Sentences_Page2[StepTableType.OK2].SentenceCount > project.Sentences_Page2[StepTableType.OK2].MaxSentenceCount
                )
            {
                if (option.OKY1Sentence.Value == OKYSentenceType.OKY1Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, 64, "OKY2", " (2nd Mode)"));
                }
                else if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Value)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0016, ADDRESS_SENTENCE_TABLE_OKY2, "OKY2", " (2nd Mode)"));
                }
            }

            this.CheckStepOutputSignal(project);
        }

        #region override

        /// <summary>
        /// Order matters here. SecondQIO is set before the scale and option bytes read it, voice is
        /// generated before steps so section and one-wire voice addresses exist, and steps come
        /// before the start tables so step and one-wire step addresses are filled. The header,
        /// steps and voice are then joined in that order.
        /// </summary>
        public override byte[] Build(QSpeechProject project)
        {
            this.CheckProjectForBuild(project);

            this.SecondQIO = NY3DBRule.GetQIOType(project) == QIoType.Second;

            var voice = this.GenerateVoiceData(project, ADDRESS_STEP_AND_VOICE_ROM);
            var steps = this.GenerateStep(project);

            // The header area is exactly 0x1000 bytes, which is why steps start at
            // ADDRESS_STEP_AND_VOICE_ROM.
            var eoscArea = new byte[ADDRESS_STEP_AND_VOICE_ROM];

            ByteArrayMethod.Clear(eoscArea, 0, eoscArea.Length);

            this.GenerateStartTable(eoscArea, project);

            this.GenerateScale(eoscArea);

            this.GenerateOption(eoscArea, project);

            var packages = new List<byte>();

            packages.AddRange(eoscArea);
            packages.AddRange(steps);
            packages.AddRange(voice);

            // Padding makes sure indexes up to 0x2118 exist for the patches below; on a shorter
            // image the indexer would throw.
            while (packages.Count < 0x2119)
            {
                packages.Add(0xFF);
            }

            // These bytes keep their low five bits and take fixed top bits; for example, 0xFF at
            // 0x210A becomes 0x1F + 0xC0 = 0xDF.
            packages[0x210A] = (byte)((packages[0x210A] & 0x1F) + 0xC0);
            packages[0x210B] = (byte)((packages[0x210B] & 0x1F) + 0x40);
            packages[0x210C] = (byte)((packages[0x210C] & 0x1F));

            // The low five bits are kept, and the EV selection code for the chip's IC series is
            // added on top.
            packages[0x2118] = (byte)((packages[0x2118] & 0x1F));
            packages[0x2118] += (byte)this.GetEVSelectionCode(project.Chip.ICSeries);

            return packages.ToArray();
        }

        /// <summary>
        /// Wraps the EV and OTP images in an NY3DB bin file and records project metadata: chip
        /// series (NY3DB when the mask ROM series is Unknown), tool version, voice and mute
        /// sections, converted steps of enabled tables, and pin and POP ranges.
        /// </summary>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            var maskRom = MaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text);
            var chipBase = maskRom.Series == Quaneno.Core.ChipSeries.Unknown ? Quaneno.Core.ChipSeries.NY3DB : maskRom.Series;

            // RecommendedIC is left empty when the recommended chip's used ROM exceeds its ROM
            // size.
            var bin = new NY3DBBinFile(new BinFileInfo($"{project.Chip.Value}", String.Empty, chipBase, project.Info.Client.Value), new AssemblyProductAttribute("Q-Speech"), BinFileFactory.QuanenoProductVersion)
            {
                QSpeechBinFileInfo =
                    {
                        RecommendedIC = project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize ? project.Chip.RecommedIC.GetDescription() : string.Empty,
                        RecommendedUsedRom = project.Chip.RecommedIC_RomUsed,
                        UsedRom = project.Chip.RomUsed,
                        SupportReadCodeChecksum = false,
                    },
            };

            var infoChunk = new QuanenoRiffToolInfo();

            var productVersion = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor, BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision);
            infoChunk.Tools.Add("Q-Speech" + " " + productVersion.FullVersion);
            bin.ExternChunk.Add(infoChunk);

            this.AddExternChunkSupportCodeChecksum(bin);

            // Only sections with a file name or a positive mute are listed; JumpRomSize adds the
            // mute length to the encoded length.
            foreach (var section in project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0))
            {
                bin.VoiceSections.Add(
                    new NY3VoiceSection
                    {
                        FilePath = section.Path.Value,
                        FileName = section.FileName,
                        SampleRate = section.SampleRate,
                        PlaySpeed = (int)section.PlaySpeed.Value,
                        Factor = section.Factor.Value.GetDescription(),
                        SourceLength = section.SourceData.Length,
                        JumpRomSize = section.EncodeData_EV.Length + (long)section.Mute.Value,
                        TestJumpRomSize = section.EncodeData_EV.Length,
                        SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment,
                        RomSize = (long)section.RomSize_EV,
                        OtpRomSize = (long)section.RomSize_OTP,
                        BaseMute = (byte)section.BaseMute,
                    }
                );
            }

            foreach (var section in project.MuteSection.Items.Where(section => section.Mute.Value > 0))
            {
                bin.MuteSections.Add(
                    new MuteSection
                    {
                        MuteLength = (long)section.Mute.Value,
                        PlaySpeed = (int)section.PlaySpeed.Value,
                    }
                );
            }

            var stepTables = new Dictionary<NY3StepTable, List<IStep>>
            {
                { project.Sentences[StepTableType.OK1], bin.Sentences[StepTableType.OK1] },
                { project.Sentences[StepTableType.OK2], bin.Sentences[StepTableType.OK2] },
                { project.Sentences_Page2[StepTableType.OK1], bin.Sentences_2nd[StepTableType.OK1] },
                { project.Sentences_Page2[StepTableType.OK2], bin.Sentences_2nd[StepTableType.OK2] },
            };

            foreach (var kvp in stepTables)
                if (kvp.Key.Enabled)
                    foreach (var step in kvp.Key)
                    {
                        kvp.Value.Add(this.GetStep(step));
                    }

            // Pin0 ranges belong to OK1 and Pin5 ranges to OK2; a pin that is not an NY3Pin, or a
            // disabled range, is recorded as -1.
            var pinRages = new Dictionary<PinType, StepTableType>
            {
                { PinType.Pin0, StepTableType.OK1 },
                { PinType.Pin5, StepTableType.OK2 },
            };

            foreach (var pinRage in pinRages)
            {
                var rage = project.Pins[pinRage.Key] as NY3Pin;

                bin.Range[pinRage.Value] = (rage != null && rage.Range.Enabled) ? rage.Range.Value : -1;
                bin.Range_2nd[pinRage.Value] = (rage != null && rage.Range_2nd.Enabled) ? rage.Range_2nd.Value : -1;
            }

            // Pin1 to Pin3 record their range and table, falling back to -1 and OK1 when not
            // enabled.
            foreach (var pinType in new[] { PinType.Pin1, PinType.Pin2, PinType.Pin3 })
            {
                var pin = project.Pins[pinType] as NY3Pin;

                bin.Pin_Sentence[pinType].Range = (pin != null && pin.Range.Enabled) ? pin.Range.Value : -1;
                bin.Pin_Sentence[pinType].StepTableType = (pin != null && pin.Range.Enabled) ? pin.Range.SentenceType.Value : StepTableType.OK1;

                bin.Pin_Sentence_2nd[pinType].Range = (pin != null && pin.Range_2nd.Enabled) ? pin.Range_2nd.Value : -1;
                bin.Pin_Sentence_2nd[pinType].StepTableType = (pin != null && pin.Range_2nd.Enabled) ? pin.Range_2nd.SentenceType.Value : StepTableType.OK1;
            }

            //POP
            bin.POP_Sentence.Range = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.Value : -1;
            bin.POP_Sentence.StepTableType = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.SentenceType.Value : StepTableType.OK1;

            //POP_2nd
            bin.POP_Sentence_2nd.Range = project.Sentences_Page2.POPSentence.Enabled ? project.Sentences_Page2.POPSentence.Value : -1;
            bin.POP_Sentence_2nd.StepTableType = project.Sentences_Page2.POPSentence.Enabled ? project.Sentences_Page2.POPSentence.SentenceType.Value : StepTableType.OK1;

            bin.EvData = ev;
            bin.OtpData = otp;

            return bin;
        }

        /// <summary>
        /// Total ROM estimate: each voice section, plus the mute resource in one-wire mode, rounded
        /// to the mask ROM's voice alignment, plus the step bytes above RESERVE_ROM_SIZE_OF_STEP.
        /// OTP chips are measured against the recommended IC's mask ROM.
        /// </summary>
        public override int CaculateTotalROMSize(QSpeechProject project)
        {
            var body = project.Chip.IsOTP ? project.Chip.RecommedIC : project.Chip.Value;

            var size = project.VoiceSection.Items.Sum(section => this.CaculateVoiceSize(body, section));

            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.Off)
                size += this.CaculateVoiceSize(body, Properties.Resources.NY3D_Mute_Section_EvData);

            size += this.CaculateStepSize(project);

            return size;
        }

        /// <summary>
        /// Sections without EV data count as 0 bytes.
        /// </summary>
        public override int CaculateVoiceSize(ICBody body, NY3Section section)
        {
            if (section.EncodeData_EV == null)
                return 0;
            else return this.CaculateVoiceSize(body, section.EncodeData_EV);
        }

        /// <summary>
        /// Rounds the data length up to the mask ROM's VoiceAlignment, or returns 0 when no
        /// NY3MaskRom is found for the body. Example: 1000 bytes with alignment 256 gives 1024.
        /// </summary>
        protected int CaculateVoiceSize(ICBody body, byte[] data)
        {
            var maskRom = MaskRomManager.GetBody(body.GetDescription()) as NY3MaskRom;

            if (maskRom != null)
            {
                var voiceAlignment = maskRom.VoiceAlignment;

                return data.Length + (data.Length % voiceAlignment != 0 ? voiceAlignment - data.Length % voiceAlignment : 0);
            }
            else return 0;
        }
        #endregion override

        #region Data

        /// <summary>
        /// Output-type codes written to option bytes 0x207 to 0x20B; the largest, 0x10, needs bit
        /// 4.
        /// </summary>
        private static readonly Dictionary<PinOutputType, byte> PIN_OUTPUT_TYPE_COLLECTION = new Dictionary<PinOutputType, byte>
        {
            { PinOutputType.PullUp, 0x10 },
            { PinOutputType.PullDown, 0x0C },
            { PinOutputType.LedDriver, 0x08 },
            { PinOutputType.Push_PullDriver, 0x04 },
            { PinOutputType.ModulationDriver, 0x03 },
            { PinOutputType.None, 0x00 },
            { PinOutputType.FrameModelDriver, 0x01 },
            { PinOutputType.Matrix, 0x02 }
        };
        /// <summary>
        /// Large-sink bit: only Sink_5mA gives 0.
        /// </summary>
        private static readonly Dictionary<SinkCurrentType, byte> PIN_LARGE_SINK_COLLECTION = new Dictionary<SinkCurrentType, byte>
        {
            { SinkCurrentType.Sink_5mA, 0x00 },
            { SinkCurrentType.Sink_20mA, 0x01 },
            { SinkCurrentType.Sink_20mA2, 0x01 }
        };
        /// <summary>
        /// Two-bit input codes for the low bits of the pin option bytes.
        /// </summary>
        private static readonly Dictionary<PinInputType, byte> PIN_INPUT_TYPE_COLLECTION = new Dictionary<PinInputType, byte>
        {
            { PinInputType.PullDown, 0x03 },
            { PinInputType.PullUp_IO, 0x02 },
            { PinInputType.Resistor, 0x01 },
            { PinInputType.Init, 0x00 }
        };
        /// <summary>
        /// Constant-sink bit: only Sink_20mA2 gives 0.
        /// </summary>
        private static readonly Dictionary<SinkCurrentType, byte> PIN_CONSTANT_SINK_COLLECTION = new Dictionary<SinkCurrentType, byte>
        {
            { SinkCurrentType.Sink_5mA, 0x01 },
            { SinkCurrentType.Sink_20mA, 0x01 },
            { SinkCurrentType.Sink_20mA2, 0x00 }
        };

        #endregion
    }
}
