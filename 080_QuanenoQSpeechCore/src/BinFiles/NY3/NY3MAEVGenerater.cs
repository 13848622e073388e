/*
 * Builds the EV ROM image for a project: a 4096-byte header holding two pages of start tables, a
 * 32-byte option block and scale tables, then 8-byte step records, then the encoded voice
 * sections, padded and stamped at fixed byte positions. Build runs the project checks and sets the
 * SecondQIO and InsertVertualMute flags. It encodes voice first so every section has an Address,
 * then encodes steps, which read those addresses and assign step addresses, and only then fills
 * the header. GenerateBinFile separately packages the project's sections, sentences and ranges
 * together with EV and OTP bytes that were already built.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.QSpeech.Core.Util;
using System.Collections.ObjectModel;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// Relies on inherited helpers such as FillStartTable, GetStartTableAddress,
    /// CheckForSetneceRange and GetEVSelectionCode. SecondQIO and InsertVertualMute are instance
    /// state set during a build, so two builds running at once on one instance would share them.
    /// </summary>
    class NY3MAEVGenerater : AbstractNY3CBEVGenerater
    {
        #region MyRegion

        const int CHIP_CODE = 0x04;

        /// <summary>
        /// Page-one start table. Entries are START_TABLE_LENGTH bytes, so OKY1 entries begin at
        /// 0x00 and OKY2 at 0x80, and the four single entries IO1, IO2, IO3 and POP take the last 8
        /// bytes, 0xF8 to 0xFF.
        /// </summary>
        const int ADDRESS_START_TABLE_OKY1 = 0X0000;
        const int ADDRESS_START_TABLE_OKY2 = 0X0080;
        const int ADDRESS_START_TABLE_IO1 = 0X00f8;
        const int ADDRESS_START_TABLE_IO2 = 0X00fA;
        const int ADDRESS_START_TABLE_IO3 = 0X00fC;
        const int ADDRESS_START_TABLE_POP = 0X00fE;

        /// <summary>
        /// Page two repeats the page-one layout shifted by 0x100, covering 0x100 to 0x1FF.
        /// </summary>
        const int ADDRESS_START_TABLE_OKY1_PAGE2 = 0X0100;
        const int ADDRESS_START_TABLE_OKY2_PAGE2 = 0X0180;
        const int ADDRESS_START_TABLE_IO1_PAGE2 = 0X01f8;
        const int ADDRESS_START_TABLE_IO2_PAGE2 = 0X01fA;
        const int ADDRESS_START_TABLE_IO3_PAGE2 = 0X01fC;
        const int ADDRESS_START_TABLE_POP_PAGE2 = 0X01fE;



        /// <summary>
        /// The option block runs from 0x200 to 0x21F and is written by GenerateOption. The QIO
        /// scale table starts right after it at 0x220.
        /// </summary>
        const int ADDRESS_OPTION = 0X0200;
        const int ADDRESS_QIO_SCALE = ADDRESS_OPTION + 32;


        /// <summary>
        /// Header region for the 1-cycle dual-side scale, at 0x300. GenerateScale writes each scale
        /// entry as two bytes, so a region needs twice its entry count in bytes.
        /// </summary>
        const int ADDRESS_1_CYCLE_DUAL_SIDE_SCALE = ADDRESS_OPTION + 256;

        /// <summary>
        /// 2-cycle dual-side scale at 0x400 and 6-bit single-side scale at 0x800. Everything
        /// written here must stay below 0x1000, the size of the header buffer Build allocates.
        /// </summary>
        const int ADDRESS_2_CYCLE_DUAL_SIDE_SCALE = ADDRESS_OPTION + 512;
        const int ADDRESS_2_CYCLE_SINGLE_SIDE_SCALE = ADDRESS_OPTION + 1536;
        /// <summary>
        /// Base of the step and voice area. Build allocates exactly this many header bytes, so the
        /// first step byte lands at image offset 0x1000, and every step and section Address is
        /// counted from it.
        /// </summary>
        const int ADDRESS_STEP_AND_VOICE_ROM = 0X1000;

        #endregion

        #region Parameter

        /// <summary>
        /// Steps are padded in 16-byte units, which is two 8-byte step records.
        /// </summary>
        const int ALIGNMENT_STEP = 16;

        /// <summary>
        /// Each start-table entry is two 5-bit bytes, as GenerateStartTable writes them.
        /// </summary>
        const int START_TABLE_LENGTH = 2;

        /// <summary>
        /// Byte width of one encoded step, as built in GetStep, GenerateVirtualMute and
        /// GenerateReserveStep.
        /// </summary>
        const int STEP_LENGTH = 8;

        /// <summary>
        /// 8 × 16 × 7 = 896 bytes.
        /// </summary>
        const int RESERVE_ROM_SIZE_OF_STEP = STEP_LENGTH * 16 * 7;

        /// <summary>
        /// Upper bound for CaculateStepCount(project), checked in CheckProjectForBuild before
        /// anything is encoded.
        /// </summary>
        const int MAX_STEP_COUNT = 1536;

        #endregion

        /// <summary>
        /// Creates the play-speed lookup that GetStep uses to encode each step's speed byte.
        /// </summary>
        internal NY3MAEVGenerater()
        {
            PlaySpeedTable = new PlaySpeedTable_NY3CB();
        }

        protected PlaySpeedTable_NY3CB PlaySpeedTable { get; }

        /// <summary>
        /// Set by Build from NY3MARule.GetQIOType. It chooses the scale layout in GenerateScale and
        /// clears bit 6 of option byte 3 when true, so it must be set before GenerateScale and
        /// GenerateOption run.
        /// </summary>
        bool SecondQIO { get; set; }

        /// <summary>
        /// Whether an 8-byte virtual mute is placed ahead of the POP sentence's steps.
        /// IsInsertVirtualMute recomputes it when the step size or count is calculated and again in
        /// Build, so every reader sees the same value for a given project.
        /// </summary>
        bool InsertVertualMute { get; set; }

        /// <summary>
        /// True only when MotorRecover and PowerOnPlay are both Close. The option is cast with as,
        /// so a project whose Option is not an NY3Option gives null and the property access throws.
        /// </summary>
        private bool IsInsertVirtualMute(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            return option.MotorRecover.Value == SwitchType.Close
                   && option.PowerOnPlay.Value == SwitchType.Close;
        }

        /// <summary>
        /// Returns a new 8-byte array, the same width as one encoded step, so it fits the step
        /// stream without breaking the 16-byte padding arithmetic.
        /// </summary>
        private byte[] GenerateVirtualMute()
        {
            return new byte[]
            {
                0x1f, 0x1f, 0xf, 0x1f, 0x1b, 0x1e, 0x1f, 0x17
            };
        }

        #region Step

        /// <summary>
        /// Builds the low nibble of step byte 5 as active-low bits: a bit is cleared only when the
        /// pin carries its own QIO signals. Bit 0 clears for QIO1 or QIO4 on QIO1, bit 1 for QIO2
        /// or QIO5 on QIO2, bit 2 for QIO3 or QIO6 on QIO3, and bit 3 for QIO7 on
        /// External_Function.
        /// </summary>
        private int GetStepOutput_QIO(NY3Step step)
        {
            int value = 0;

            if (step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.None ||
                !(step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.QIO1 ||
                  step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.QIO4))
            {
                value += 1;
            }

            if (step.OutputSignal[PinType.QIO2].Value == StepOutputSignalType.None ||
                !(step.OutputSignal[PinType.QIO2].Value == StepOutputSignalType.QIO2 ||
                  step.OutputSignal[PinType.QIO2].Value == StepOutputSignalType.QIO5))
            {
                value += 2;
            }

            if (step.OutputSignal[PinType.QIO3].Value == StepOutputSignalType.None ||
                   !(step.OutputSignal[PinType.QIO3].Value == StepOutputSignalType.QIO3 ||
                  step.OutputSignal[PinType.QIO3].Value == StepOutputSignalType.QIO6))
            {
                value += 4;
            }

            // This condition holds for every value except QIO7, None included.
            if ((step.OutputSignal[PinType.External_Function].Value != StepOutputSignalType.QIO7 ||
                  step.OutputSignal[PinType.External_Function].Value == StepOutputSignalType.None))
            {
                value += 8;
            }

            // Example: QIO1 = QIO4, QIO2 = None, QIO3 = QIO3 and External_Function = QIO7 give 0 +
            // 2 + 0 + 0 = 2.
            return value;
        }

        /// <summary>
        /// Builds step byte 4, one bit per pin. A bit is set when the pin is None or, for QIO1 to
        /// QIO3, when it carries QIO4, QIO5 or QIO6. External_Function and OKY1 set bits 8 and 16
        /// only for None. So QIO1 carrying QIO1 clears bit 0 in both bytes, QIO4 clears it in byte
        /// 5 and sets it here, and None sets it in both.
        /// </summary>
        private int GetStepOutput_IO(NY3Step step)
        {
            int value = 0;

            if (step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.None ||
                  step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.QIO4)
            {
                value += 1;
            }

            if (step.OutputSignal[PinType.QIO2].Value == StepOutputSignalType.None ||
                  step.OutputSignal[PinType.QIO2].Value == StepOutputSignalType.QIO5)
            {
                value += 2;
            }

            if (step.OutputSignal[PinType.QIO3].Value == StepOutputSignalType.None ||
                  step.OutputSignal[PinType.QIO3].Value == StepOutputSignalType.QIO6)
            {
                value += 4;
            }

            if (step.OutputSignal[PinType.External_Function].Value == StepOutputSignalType.None)
            {
                value += 8;
            }

            if (step.OutputSignal[PinType.OKY1].Value == StepOutputSignalType.None)
            {
                value += 16;
            }

            // Example: all five pins None give 1 + 2 + 4 + 8 + 16 = 31 (0x1F).
            return value;
        }

        /// <summary>
        /// Encodes one sentence into 8-byte step records and gives each kept step its absolute
        /// Address. offset is the count of step bytes already emitted, reserve step included, so
        /// addresses are 0x1000 + offset + bytes so far. Voice sections must already hold their
        /// Address from GenerateVoiceData. A null sentence yields an empty array; otherwise the
        /// result is padded with 0x1F to a multiple of 16.
        /// </summary>
        private byte[] GetStep(NY3Sentence sentence, int offset, bool insertMute)
        {
            List<byte> stepData = new List<byte>();

            if (sentence != null)
            {
                int offset_Srt = 0;

                // The virtual mute goes first, and offset_Srt remembers its 8 bytes, so the first
                // real step's address is 8 past the sentence start.
                if (insertMute)
                {
                    stepData.AddRange(GenerateVirtualMute());
                    offset_Srt = stepData.Count;
                }

                // Steps with no section get no record and no Address update. CaculateStepSize and
                // CaculateStepCount filter them the same way.
                foreach (NY3Step step in sentence.Where(step => step.Section.Value != null))
                {

                    // Example: with offset 16 and a virtual mute, the first step gets 0x1000 + 16
                    // + 8 = 0x1018 and the next gets 0x1020.
                    step.Address = ADDRESS_STEP_AND_VOICE_ROM + offset + stepData.Count;

                    byte[] tmp = new byte[8];

                    // 7
                    tmp[0] = 0x1F;

                    // 6
                    tmp[1] = 0x1F;

                    // 5
                    tmp[2] = (byte)GetStepOutput_QIO(step);
                    // Bit 4 of byte 5 marks the sentence's end step; the QIO nibble uses bits 0–3,
                    // so the addition does not carry.
                    tmp[2] += (byte)((step.IsEndStep ? 0x01 : 0x00) << 4);

                    // 4
                    tmp[3] = (byte)GetStepOutput_IO(step);

                    // 3
                    tmp[4] = PlaySpeedTable[step.PlaySpeed.Value];

                    // 2, 1, 0

                    if (step.Section.Value.SectionType == SectionType.Voice)
                    {
                        // The voice address is stored relative to 0x80 in 128-byte units, split
                        // into 5, 5 and 3 bits taken from bits 7–11, 12–16 and 17–19. The low 7
                        // bits are dropped. Example: Address 0x1080 gives 0x1000, so tmp[5] = 0,
                        // tmp[6] = 1 and tmp[7] = 0.
                        tmp[5] = (byte)(((step.Section.Value.Address - ADDRESS_START_TABLE_OKY2) >> 7) & 0x1F);
                        tmp[6] = (byte)(((step.Section.Value.Address - ADDRESS_START_TABLE_OKY2) >> 12) & 0x1F);
                        tmp[7] = (byte)(((step.Section.Value.Address - ADDRESS_START_TABLE_OKY2) >> 17) & 0x07);
                        // Bit 3 of the last byte flags a voice section; the other branch leaves it
                        // clear.
                        tmp[7] += 8;
                    }
                    else
                    {
                        // Any section type other than Voice is encoded as 0x100000 minus its Mute
                        // length, with the same 0x80 bias and bit split. Example: Mute 0x100 gives
                        // 0xFFE80, so tmp[5] = 0x1D, tmp[6] = 0x1F and tmp[7] = 7.
                        long address = (0x10_0000 - step.Section.Value.Mute.Value) - ADDRESS_START_TABLE_OKY2;
                        tmp[5] = (byte)((address >> 7) & 0x1F);
                        tmp[6] = (byte)((address >> 12) & 0x1F);
                        tmp[7] = (byte)((address >> 17) & 0x07);
                    }

                    // Bit 4 is set when Invert equals the enum's zero value. The address bits and
                    // voice flag occupy bits 0–3 (at most 0x0F), so adding 0x10 cannot carry into
                    // them.
                    tmp[7] += (byte)(((step.Invert.Value == (StepInvertType)0 ? 0x01 : 0x00) << 4));

                    stepData.AddRange(tmp);
                }

                // Moves the first step's Address back by the mute's 8 bytes, so it points at the
                // sentence's first emitted record, the virtual mute. An empty sentence is left
                // alone.
                if (insertMute && sentence.Count > 0)
                {
                    sentence[0].Address -= offset_Srt;
                }

                // Each sentence starts on a 16-byte boundary. This matches the per-sentence
                // rounding in CaculateStepSize and the even rounding in CaculateStepCount.
                // Example: 3 steps are 24 bytes, padded to 32.
                while (stepData.Count % ALIGNMENT_STEP > 0)
                {
                    stepData.Add(0x1F);
                }
            }

            return stepData.ToArray();
        }

        #endregion

        #region StartTable

        /// <summary>
        /// Fills page one from project.Sentences: OKY1 entries from offset 0, then single entries
        /// for IO1, IO2, IO3 and POP. FillStartTable is first called over the OKY1–IO1 span with
        /// 0x1000. That is the address of the reserve step that GenerateStep places first.
        /// </summary>
        private void GenerateStartTable_Page1(byte[] data, QSpeechProject project)
        {
            // 起始信號對照表
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);
            // Counts bytes of OKY1 entries written. Each IO or POP entry is written only while
            // this count is no more than that entry's address.
            int step_srtTable_cou = 0;

            #region OK1

            /* OK1 */
            FillStartTable(data, ADDRESS_START_TABLE_OKY1, ADDRESS_START_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);

            if (pins[PinType.OKY1].Range.Enabled)
            {
                // Writes one entry per sentence for indices 0 to Range.Value, ending early if the
                // table has fewer sentences. Example: Range.Value 9 with 20 sentences writes 10
                // entries, bytes 0x00–0x13, and the count reaches 20.
                for (int i = 0; i < project.Sentences.Items[StepTableType.NY3StepTable].SentenceCollection.Count; i++)
                {
                    if (i > pins[PinType.OKY1].Range.Value)
                    {
                        break;
                    }

                    GenerateStartTable(data, i * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences, StepTableType.NY3StepTable, i, ADDRESS_STEP_AND_VOICE_ROM));
                    step_srtTable_cou += 2;
                }
            }
            #endregion

            #region IO
            int count_u_IO = 0;
            // max is the OKY1 range limit. An IO pin without an enabled range takes the next
            // sentence index in turn, and the index wraps to 0 once it passes max.
            var max = pins[PinType.OKY1].Range.Value;

            if (step_srtTable_cou <= ADDRESS_START_TABLE_IO1)
            {
                int io1Address = ADDRESS_STEP_AND_VOICE_ROM;

                if (pins[PinType.IO1].Range.Enabled)
                {
                    io1Address = GetStartTableAddress(project.Sentences, pins[PinType.IO1].Range.SentenceType.Value, pins[PinType.IO1].Range.Value, ADDRESS_STEP_AND_VOICE_ROM);
                }
                else
                {
                    // With IO1's range disabled it takes sentence 0 and advances the shared
                    // counter.
                    io1Address = GetStartTableAddress(project.Sentences, StepTableType.NY3StepTable, count_u_IO, ADDRESS_STEP_AND_VOICE_ROM);
                    count_u_IO += 1;
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_IO1, io1Address);
            }

            if (step_srtTable_cou <= ADDRESS_START_TABLE_IO2)
            {
                int io2Address = ADDRESS_STEP_AND_VOICE_ROM;

                if (pins[PinType.IO2].Range.Enabled)
                {
                    io2Address = GetStartTableAddress(project.Sentences, pins[PinType.IO2].Range.SentenceType.Value, pins[PinType.IO2].Range.Value, ADDRESS_STEP_AND_VOICE_ROM);
                }
                else
                {
                    // Example with IO1 and IO2 ranges disabled and max 5: IO1 gets sentence 0, IO2
                    // gets sentence 1 and IO3 gets sentence 2. With max 0 the counter wraps, and
                    // all three get sentence 0.
                    if (count_u_IO > max)
                    {
                        count_u_IO = 0;
                    }
                    io2Address = GetStartTableAddress(project.Sentences, StepTableType.NY3StepTable, count_u_IO, ADDRESS_STEP_AND_VOICE_ROM);
                    count_u_IO += 1;
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_IO2, io2Address);
            }

            // IO3 has no range setting consulted here and always takes the next index in the
            // rotation.
            if (step_srtTable_cou <= ADDRESS_START_TABLE_IO3)
            {
                if (count_u_IO > max)
                {
                    count_u_IO = 0;
                }

                int io3Address = GetStartTableAddress(project.Sentences, StepTableType.NY3StepTable, count_u_IO, ADDRESS_STEP_AND_VOICE_ROM);
                count_u_IO += 1;

                GenerateStartTable(data, ADDRESS_START_TABLE_IO3, io3Address);
            }
            #endregion

            #region POP

            // POP points at the reserve step unless the project's POP sentence is enabled.
            if (step_srtTable_cou <= ADDRESS_START_TABLE_POP)
            {
                int PopAddress = ADDRESS_STEP_AND_VOICE_ROM;

                if (project.Sentences.POPSentence.Enabled)
                {
                    PopAddress = GetStartTableAddress(project.Sentences,
                        project.Sentences.POPSentence.SentenceType.Value,
                        project.Sentences.POPSentence.Value, ADDRESS_STEP_AND_VOICE_ROM);
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_POP, PopAddress);
            }
            #endregion
        }

        /// <summary>
        /// Same layout as page one at 0x100, built from Sentences_Page2 and the pins' Range_2nd
        /// settings. Unused slots hold 0xFFFF, which GenerateStartTable writes as 0x1F, 0x1F. The
        /// OKY1 span switches to the 0x1000 default only when OKY1 Range_2nd is enabled. The
        /// rotating IO entries and the POP default depend on ModeSwitch being Close.
        /// </summary>
        private void GenerateStartTable_Page2(byte[] data, QSpeechProject project)
        {
            var option = project.Option as NY3Option;

            // 起始信號對照表
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);

            int step_srtTable_cou = 0;

            #region OK1

            /* OK1 */
            FillStartTable(data, ADDRESS_START_TABLE_OKY1_PAGE2, ADDRESS_START_TABLE_IO1_PAGE2, 0xFFFF);

            if (pins[PinType.OKY1].Range_2nd.Enabled)
            {
                // Overwrites the 0xFFFF fill just made with the reserve-step address.
                FillStartTable(data, ADDRESS_START_TABLE_OKY1_PAGE2, ADDRESS_START_TABLE_IO1_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);

                for (int i = 0; i < project.Sentences_Page2.Items[StepTableType.NY3StepTable].SentenceCollection.Count; i++)
                {
                    if (i > pins[PinType.OKY1].Range_2nd.Value)
                    {
                        break;
                    }
                    GenerateStartTable(data, ADDRESS_START_TABLE_OKY1_PAGE2 + (i * START_TABLE_LENGTH), GetStartTableAddress(project.Sentences_Page2, StepTableType.NY3StepTable, i, ADDRESS_STEP_AND_VOICE_ROM));
                    step_srtTable_cou += 2;
                }
            }
            #endregion

            #region IO
            int count_u_IO = 0;
            var max = pins[PinType.OKY1].Range_2nd.Value;

            if (step_srtTable_cou <= ADDRESS_START_TABLE_IO1_PAGE2)
            {
                // Stays 0xFFFF when the pin's second range is disabled and ModeSwitch is not
                // Close.
                int io1Address = 0xFFFF;

                if (pins[PinType.IO1].Range_2nd.Enabled)
                {
                    io1Address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.IO1].Range_2nd.SentenceType.Value, pins[PinType.IO1].Range_2nd.Value, ADDRESS_STEP_AND_VOICE_ROM);
                }
                else if (option.ModeSwitch.Value == SwitchType.Close)
                {
                    io1Address = GetStartTableAddress(project.Sentences_Page2, StepTableType.NY3StepTable, count_u_IO, ADDRESS_STEP_AND_VOICE_ROM);
                    count_u_IO += 1;
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_IO1_PAGE2, io1Address);
            }

            if (step_srtTable_cou <= ADDRESS_START_TABLE_IO2_PAGE2)
            {
                int io2Address = 0xFFFF;

                if (pins[PinType.IO2].Range_2nd.Enabled)
                {
                    io2Address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.IO2].Range_2nd.SentenceType.Value, pins[PinType.IO2].Range_2nd.Value, ADDRESS_STEP_AND_VOICE_ROM);
                }
                else if (option.ModeSwitch.Value == SwitchType.Close)
                {
                    if (count_u_IO > max)
                    {
                        count_u_IO = 0;
                    }

                    io2Address = GetStartTableAddress(project.Sentences_Page2, StepTableType.NY3StepTable, count_u_IO, ADDRESS_STEP_AND_VOICE_ROM);
                    count_u_IO += 1;
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_IO2_PAGE2, io2Address);
            }

            if (step_srtTable_cou <= ADDRESS_START_TABLE_IO3_PAGE2)
            {
                int io3Address = 0xFFFF;

                // IO3 only gets a sentence under ModeSwitch Close; otherwise its slot keeps
                // 0xFFFF.
                if (option.ModeSwitch.Value == SwitchType.Close)
                {
                    if (count_u_IO > max)
                    {
                        count_u_IO = 0;
                    }

                    io3Address = GetStartTableAddress(project.Sentences_Page2, StepTableType.NY3StepTable, count_u_IO, ADDRESS_STEP_AND_VOICE_ROM);
                    count_u_IO += 1;
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_IO3_PAGE2, io3Address);
            }
            #endregion

            #region POP

            if (step_srtTable_cou <= ADDRESS_START_TABLE_POP_PAGE2)
            {
                // Without ModeSwitch Close and without an enabled page-two POP sentence, the POP
                // slot holds 0xFFFF rather than the reserve step.
                int PopAddress = option.ModeSwitch.Value == SwitchType.Close ? ADDRESS_STEP_AND_VOICE_ROM : 0xFFFF;

                if (project.Sentences_Page2.POPSentence.Enabled)
                {
                    PopAddress = GetStartTableAddress(project.Sentences_Page2,
                        project.Sentences_Page2.POPSentence.SentenceType.Value,
                        project.Sentences_Page2.POPSentence.Value, ADDRESS_STEP_AND_VOICE_ROM);
                }

                GenerateStartTable(data, ADDRESS_START_TABLE_POP_PAGE2, PopAddress);
            }
            #endregion
        }

        #endregion

        #region Option

        /// <summary>
        /// Output code for option bytes 7–11. Values reach at most 0x10, so they fit bits 0–4 below
        /// the KnightRider flag at bit 5. Any output type not listed maps to 0x02.
        /// </summary>
        private int GetValue_OutputType(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.VariableIntensityPWM)
            {
                return 0x10;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.Triangle)
            {
                return 0x0c;
            }
            else if (pin.OutputOption.OutputType.Value == PinOutputType.KnightRider)
            {
                return 0x08;
            }
            else if (pin.OutputOption.OutputType.Value == PinOutputType.Flash2)
            {
                return 0x04;
            }
            else if (pin.OutputOption.OutputType.Value == PinOutputType.PulsePWM)
            {
                return 0x03;
            }
            else if (pin.OutputOption.OutputType.Value == PinOutputType.GeneralOutput)
            {
                return 0x00;
            }
            else if (pin.OutputOption.OutputType.Value == PinOutputType.GeneralOutput410k)
            {
                return 0x01;
            }

            return 0x02;
        }

        /// <summary>
        /// One bit: 0 only for Normal sink current, 1 for every other setting, Low included.
        /// </summary>
        private int GetValue_LargeSink(NY3Pin pin)
        {
            if (pin.OutputOption.SinkCurrent.Value == SinkCurrentType.Normal)
            {
                return 0x00;
            }
            return 0x01;
        }

        /// <summary>
        /// Two-bit input code for bits 0–1 of option bytes 3–6, or bits 4–5 for IO2. Any other
        /// input type gives 0.
        /// </summary>
        private int GetValue_PL_CDS(NY3Pin pin)
        {
            if (pin.InputOption.InputType.Value == PinInputType.CapTouch)
            {
                return 3;
            }
            else if (pin.InputOption.InputType.Value == PinInputType.PullDown)
            {
                return 2;
            }
            else if (pin.InputOption.InputType.Value == PinInputType.PullHigh)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 for Input and 1 for anything else; the option parameter is not read.
        /// </summary>
        private int GetValue_IO(NY3Pin pin, NY3Option option = null)
        {
            if (pin.IO.Value == PinIoModeType.Input)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// For Low this gives 0 while GetValue_LargeSink gives 1. For Normal this gives 1 and that
        /// gives 0. Any other setting gives 1 in both.
        /// </summary>
        private int GetValue_OPCMB(NY3Pin pin)
        {
            if (pin.OutputOption.SinkCurrent.Value != SinkCurrentType.Low)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 for any option, so option byte 2 starts from 0.
        /// </summary>
        private int GetValue_OPOK2VC_OPIO3VC(NY3Option option)
        {
            return 0;
        }

        /// <summary>
        /// Shifted left by 3 in option byte 1, so ModeSwitch Close sets bit 4 and leaves bit 3
        /// clear.
        /// </summary>
        private int GetValue_PGIN(NY3Option option)
        {
            if (option.ModeSwitch.Value == SwitchType.Close)
            {
                return 0x02;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Two-bit code for bits 5–6 of option byte 1. It is 2 for a Close ToggleOnOff keyed to
        /// OKY2 and 3 when keyed to IO2. Any other key, or ToggleOnOff not Close, gives 0.
        /// </summary>
        private int GetValue_AL(NY3Option option)
        {
            if (option.ToggleOnOff.Value == SwitchType.Close)
            {
                if (option.ToggleOnOff.Key.Value == PinType.OKY2)
                {
                    return 0x02;
                }
                else if (option.ToggleOnOff.Key.Value == PinType.IO2)
                {
                    return 0x03;
                }
            }

            return 0x00;
        }

        /// <summary>
        /// Returns 0 for any input, so the fields it fills in option bytes 4 and 6 stay clear.
        /// </summary>
        private int GetValue_OPRCV(NY3Option option, PinType pin)
        {
            return 0;
        }

        /// <summary>
        /// Flag for bit 5 of option bytes 8–11, set only for KnightRider. The same pin's output
        /// code already holds 0x08 for KnightRider.
        /// </summary>
        private int GetValue_QIO_output(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.KnightRider)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 for any option, so bit 6 of option byte 10 stays clear.
        /// </summary>
        private static int GetValue_QIO2_moto(NY3Option option)
        {
            return 0x00;
        }

        /// <summary>
        /// Set when the pin's trigger function is SetRangeValue. It fills bits 1–2 of option byte
        /// 12, and OKY1's setting also changes option byte 23.
        /// </summary>
        private int GetValue_OPRDM(NY3Pin pin)
        {
            if (pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.SetRangeValue)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Set when the pin's Reset is Yes; placed in bits 3–4 of option byte 12.
        /// </summary>
        private int GetValue_OPRU(NY3Pin pin)
        {
            if (pin.InputOption.Reset.Value == OKYResetSwitch.Yes)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Three trigger bits: bit 0 for EL LowLevel, and bits 1 and 2 when UH or RI hold the enum
        /// value 1. Callers put the FS bit at bit 3 to complete a nibble.
        /// </summary>
        private int GetValue_EL_HU_IR(NY3PinTriggerMode triggerMode)
        {
            return (triggerMode.EL.Value == PinTriggerMode1.LowLevel ? 1 : 0) +
                ((triggerMode.UH.Value == (PinTriggerMode2)1 ? 1 : 0) << 1) +  // 高電位或正緣
                ((triggerMode.RI.Value == (PinTriggerMode3)1 ? 1 : 0) << 2); // 上升緣
        }

        /// <summary>
        /// Callers place this bit at bit 3 of the first nibble or bit 7 of the second.
        /// </summary>
        private int GetValue_FS(DebounceType Debounce)
        {
            if (Debounce == DebounceType.一般精準模式)
            {
                return 1;  // 一般精準模式
            }

            return 0;  // 省電模式
        }

        /// <summary>
        /// The low nibble comes from InputOption: trigger bits plus FS at bit 3. If isModeSwitchPin
        /// is true, only that nibble is returned. Otherwise the high nibble comes from
        /// InputOption_2nd when modeSwitch is true, else from InputOption again. Example: EL
        /// LowLevel, UH 1, RI 0 and precise debounce give 0x0B, so with modeSwitch false the result
        /// is 0xBB.
        /// </summary>
        private int OptionCode_TriggerMode(NY3Pin pin, bool isModeSwitchPin, bool modeSwitch)
        {
            int result = GetValue_EL_HU_IR(pin.InputOption.TriggerMode);
            result += (GetValue_FS(pin.InputOption.Debounce.Value) << 3);
            if (isModeSwitchPin)
            {
                return result;
            }

            var triggerMode = modeSwitch ? pin.InputOption_2nd.TriggerMode : pin.InputOption.TriggerMode;
            var debounce = modeSwitch ? pin.InputOption_2nd.Debounce : pin.InputOption.Debounce;
            result += GetValue_EL_HU_IR(triggerMode) << 4;
            result += GetValue_FS(debounce.Value) << 7;

            return result;
        }

        /// <summary>
        /// Returns 0 if any of OKY1, External_Function, OKY2, IO2 or IO3 has Low sink current,
        /// otherwise 1. IO1 is not consulted, and a missing pin key throws KeyNotFoundException.
        /// </summary>
        private int GetValue_OP_CC(IDictionary<PinType, NY3Pin> pins)
        {
            PinType[] output_pin = new PinType[] {
                PinType.OKY1,
                PinType.External_Function,
                PinType.OKY2,
                PinType.IO2,
                PinType.IO3
            };

            if (output_pin.Any(type => pins[type].OutputOption.SinkCurrent.Value == SinkCurrentType.Low))
            {
                return 0;
            }

            return 1;
        }

        #endregion

        #region Scale

        /// <summary>
        /// Stores a value as two bytes of 5 bits each, low bits first, and advances address by 2.
        /// Bits above bit 9 are dropped. Example: 100 is written as 4 then 3.
        /// </summary>
        private void SetScaleCode(byte[] data, ref int address, int value)
        {
            data[address++] = (byte)(value & 0x1f);
            data[address++] = (byte)((value >> 5) & 0x1f);
        }

        #endregion

        #region Step

        /// <summary>
        /// Byte size of one table's steps. It adds 8 for each step whose section is Voice, 8 more
        /// when that section's Mute is above zero, and 8 for the POP sentence when insertMute is
        /// set. The running total is rounded up to 16 after each sentence, matching GetStep's
        /// padding. A null collection gives 0.
        /// </summary>
        private int CaculateStepSize(ObservableCollection<NY3Sentence> sentences, bool insertMute, int PoPSentenceNO)
        {
            int size = 0;
            if (sentences != null)
            {
                foreach (var item in sentences)
                {
                    if (insertMute && item.Index == PoPSentenceNO)
                    {
                        size += 8;
                    }

                    foreach (var step in item.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                        {
                            size += 8;
                        }
                        if (step.Section.Value.Mute.Value > 0)
                        {
                            size += 8;
                        }
                    }

                    // Example: sentences with 3 and then 1 counted steps give 24 → 32, then 40 →
                    // 48.
                    size = (int)Math.Ceiling(size / 16f) * 16;
                }
            }

            return size;
        }

        /// <summary>
        /// Total step bytes for both pages; it also refreshes InsertVertualMute. When anything was
        /// counted, 16 is added for the reserve step, then the total is rounded up to
        /// VoiceLengthAligment. Example: 48 with an alignment of 16 becomes 64. GenerateVoiceData
        /// places voice at 0x1000 plus this value, so sections sit where their addresses say only
        /// while it equals the length GenerateStep returns.
        /// </summary>
        private int CaculateStepSize(QSpeechProject project)
        {
            InsertVertualMute = IsInsertVirtualMute(project);

            // insertMute is passed only for the table named by POPSentence.SentenceType; within
            // that table the POP sentence is matched by Index.
            int count = project.Sentences.Items.Where(kvp => kvp.Value.Enabled)
                .Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, InsertVertualMute && project.Sentences.POPSentence.SentenceType.Value == kvp.Key, project.Sentences.POPSentence.Value));

            count += project.Sentences_Page2.Items.Where(kvp => kvp.Value.Enabled)
               .Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, InsertVertualMute && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key, project.Sentences_Page2.POPSentence.Value));

            if (count > 0)
            {
                count += ALIGNMENT_STEP;
            }

            count = (int)Math.Ceiling(count / (float)project.Chip.VoiceLengthAligment) * project.Chip.VoiceLengthAligment;
            return count;
        }

        /// <summary>
        /// Same walk as CaculateStepSize but counted in steps. The running count is made even after
        /// each sentence, since two steps fill one 16-byte unit.
        /// </summary>
        private int CaculateStepCount(ObservableCollection<NY3Sentence> sentences, bool insertMute, int PoPSentenceNO)
        {
            int count = 0;

            if (sentences != null)
            {
                foreach (var item in sentences)
                {
                    if (insertMute && item.Index == PoPSentenceNO)
                    {
                        count++;
                    }

                    foreach (var step in item.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                        {
                            count++;
                        }
                        if (step.Section.Value.Mute.Value > 0)
                        {
                            count++;
                        }
                    }

                    // Example: sentences with 3 and then 1 counted steps give 3 → 4, then 5 → 6.
                    if (count % 2 > 0)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Sums both pages and adds 2 for the 16-byte reserve step; CheckProjectForBuild compares
        /// the result with MAX_STEP_COUNT. Example: the 6 above becomes 8.
        /// </summary>
        private int CaculateStepCount(QSpeechProject project)
        {
            InsertVertualMute = IsInsertVirtualMute(project);

            return project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepCount(
                                                            kvp.Value.SentenceCollection,
                                                            InsertVertualMute && project.Sentences.POPSentence.SentenceType.Value == kvp.Key,
                                                            project.Sentences.POPSentence.Value))
                 + project.Sentences_Page2.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepCount(
                                                            kvp.Value.SentenceCollection,
                                                            InsertVertualMute && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key,
                                                            project.Sentences_Page2.POPSentence.Value))
                + 2;
        }

        /// <summary>
        /// Record placed at 0x1000 ahead of every sentence: one 8-byte step padded with 0xFF to 16
        /// bytes. Default start-table entries point here.
        /// </summary>
        private IEnumerable<byte> GenerateReserveStep()
        {
            var result = new List<byte>() {
                0x1f,
                0x1f,
                0x1f,
                0x1f,
                0x1b,
                0x1f,
                0x1f,
                0x17
            };

            while (result.Count % ALIGNMENT_STEP > 0)
            {
                result.Add(0xff);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Appends the reserve step, then each sentence of every enabled table, page one before
        /// page two. Each sentence gets the current length as its offset, so step addresses come
        /// out absolute. It reads InsertVertualMute, so that flag must be set first. The result is
        /// padded with 0x1F to VoiceLengthAligment.
        /// </summary>
        private byte[] GenerateStep(QSpeechProject project)
        {
            List<byte> tmp = new List<byte>();

            tmp.AddRange(GenerateReserveStep());

            foreach (var table in project.Sentences.Items)
            {
                if (table.Value.Enabled)
                {
                    foreach (var sentence in table.Value.SentenceCollection)
                    {
                        // A virtual mute is added only for the POP sentence: its table must match
                        // POPSentence.SentenceType and its Index must equal POPSentence.Value.
                        bool insertMute = InsertVertualMute && project.Sentences.POPSentence.SentenceType.Value == table.Key && sentence.Index == project.Sentences.POPSentence.Value;

                        tmp.AddRange(GetStep(sentence, tmp.Count, insertMute));
                    }
                }
            }

            foreach (var table in project.Sentences_Page2.Items)
            {
                if (table.Value.Enabled)
                {
                    foreach (var sentence in table.Value.SentenceCollection)
                    {
                        bool insertMute = InsertVertualMute && project.Sentences_Page2.POPSentence.SentenceType.Value == table.Key && sentence.Index == project.Sentences_Page2.POPSentence.Value;

                        tmp.AddRange(GetStep(sentence, tmp.Count, insertMute));
                    }
                }
            }

            while (tmp.Count % project.Chip.VoiceLengthAligment > 0)
            {
                tmp.Add(0x1F);
            }

            return tmp.ToArray();
        }

        #endregion

        #region Generator

        /// <summary>
        /// Page one covers 0x000–0x0FF and page two 0x100–0x1FF, so the two calls write disjoint
        /// bytes.
        /// </summary>
        private void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            GenerateStartTable_Page1(data, project);
            GenerateStartTable_Page2(data, project);
        }

        /// <summary>
        /// Writes the option block at 0x200 from the NY3Option and the pins. Each byte starts from
        /// a base or first field, and later fields are added at bit positions not yet used, so the
        /// additions act as bitwise OR. A field wider than its slot would carry into its neighbour.
        /// Pins are looked up by key, so every pin read here must be present.
        /// </summary>
        private void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = project.Option as NY3Option;

            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);

            #region 選項區塊
            // 0
            /* 466 - 469 */
            data[ADDRESS_OPTION + 0x00] = 0x06;
            // DCPWM sets bits 0 and 6. The base 0x06 covers bits 1–2, and LVR Open adds bits 3–4.
            // Example: DCPWM, LVR Open and ModeSwitch Close give 0x06 + 0x01 + 0x40 + 0x18 + 0x20
            // = 0x7F.
            data[ADDRESS_OPTION + 0x00] += (option.PWM.Value == PWMTypes.DCPWM ? (byte)0x01 : (byte)0x00);
            data[ADDRESS_OPTION + 0x00] += (byte)((option.PWM.Value == PWMTypes.DCPWM ? 0x01 : 0x00) << 6);

            data[ADDRESS_OPTION + 0x00] += (byte)(((option.LVR.Value == SwitchType.Open) ? (byte)(0x18) : (byte)0x00));
            data[ADDRESS_OPTION + 0x00] += (byte)((option.ModeSwitch.Value == SwitchType.Close ? 0x01 : 0x00) << 5);
            //----------------------------------------
            // 1
            /* 470 - 477 */
            data[ADDRESS_OPTION + 0x01] = 1;
            // Bit 1 is the inverse of the ModeSwitch bit in byte 0. Example: ModeSwitch Close with
            // ToggleOnOff Close keyed to OKY2 gives 1 + 0 + 4 + 0x10 + 0x40 = 0x55.
            data[ADDRESS_OPTION + 0x01] += (byte)((option.ModeSwitch.Value == SwitchType.Close ? 0x00 : 0x01) << 1);
            data[ADDRESS_OPTION + 0x01] += 0x04;  // Data Length
            data[ADDRESS_OPTION + 0x01] += (byte)(GetValue_PGIN(option) << 3);
            data[ADDRESS_OPTION + 0x01] += (byte)(GetValue_AL(option) << 5);

            // 2
            /* 478 - 485 */
            data[ADDRESS_OPTION + 0x02] = (byte)GetValue_OPOK2VC_OPIO3VC(option);
            // Bit 2 is set when ToggleOnOff or PauseResume is Close. Bit 7 below uses the other
            // test, PauseResume Open.
            data[ADDRESS_OPTION + 0x02] += (byte)((option.ToggleOnOff.Value != SwitchType.Close && option.PauseResume.Value != SwitchType.Close ? 0x00 : 0x01) << 2);
            data[ADDRESS_OPTION + 0x02] += (byte)((option.PowerOnLoop.Value == SwitchType.Close ? 0x01 : 0x00) << 3);
            data[ADDRESS_OPTION + 0x02] += (byte)((option.PowerOnPlay.Value == SwitchType.Close ? 0x01 : 0x00) << 4);
            data[ADDRESS_OPTION + 0x02] += (byte)((option.KeyPriority.Value == KeyPriorityType.HighPriority ? 0x01 : 0x00) << 5);
            data[ADDRESS_OPTION + 0x02] += (byte)((option.PauseResume.Value == SwitchType.Open ? 1 : 0) << 7);

            // 3
            /* 486 - 493 */
            data[ADDRESS_OPTION + 0x03] = (byte)GetValue_PL_CDS(pins[PinType.OKY1]);
            data[ADDRESS_OPTION + 0x03] += (byte)(GetValue_IO(pins[PinType.OKY1]) << 2);
            data[ADDRESS_OPTION + 0x03] += (byte)(GetValue_OPCMB(pins[PinType.OKY1]) << 3);
            data[ADDRESS_OPTION + 0x03] += 0x10;    // ADE
            data[ADDRESS_OPTION + 0x03] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Yes ? 0x01 : 0x00) << 5);
            // Bit 6 is set when SecondQIO is false.
            data[ADDRESS_OPTION + 0x03] += (byte)(((SecondQIO ? 0 : 1)) << 6);
            data[ADDRESS_OPTION + 0x03] += (byte)(GetValue_LargeSink(pins[PinType.OKY1]) << 7);

            // 4
            /* 494 - 501 */
            data[ADDRESS_OPTION + 0x04] = (byte)GetValue_PL_CDS(pins[PinType.External_Function]);
            data[ADDRESS_OPTION + 0x04] += (byte)(GetValue_OPCMB(pins[PinType.External_Function]) << 3);
            data[ADDRESS_OPTION + 0x04] += 0x10;     //ADE
            // External_Function has no IO-direction bit here, so bit 2 stays clear.
            data[ADDRESS_OPTION + 0x04] += (byte)(GetValue_OPRCV(option, PinType.External_Function) << 5);
            data[ADDRESS_OPTION + 0x04] += (byte)(GetValue_LargeSink(pins[PinType.External_Function]) << 6);

            // 5
            /* 502 - 509 */
            data[ADDRESS_OPTION + 0x05] = (byte)GetValue_PL_CDS(pins[PinType.OKY2]);
            data[ADDRESS_OPTION + 0x05] += (byte)(GetValue_IO(pins[PinType.OKY2]) << 2);
            data[ADDRESS_OPTION + 0x05] += (byte)(GetValue_OPCMB(pins[PinType.OKY2]) << 3);
            // IO2's input code, direction and OPCMB use the high nibble, mirroring OKY2's layout
            // in the low nibble.
            data[ADDRESS_OPTION + 0x05] += (byte)(GetValue_PL_CDS(pins[PinType.IO2]) << 4);
            data[ADDRESS_OPTION + 0x05] += (byte)(GetValue_IO(pins[PinType.IO2]) << 6);
            data[ADDRESS_OPTION + 0x05] += (byte)(GetValue_OPCMB(pins[PinType.IO2]) << 7);

            // 6
            /* 510 - 517 */
            data[ADDRESS_OPTION + 0x06] = (byte)GetValue_PL_CDS(pins[PinType.IO3]);
            data[ADDRESS_OPTION + 0x06] += (byte)(GetValue_OPCMB(pins[PinType.IO3]) << 3);
            data[ADDRESS_OPTION + 0x06] += (byte)(GetValue_OPRCV(option, PinType.IO3) << 4);
            // Large-sink bits for OKY2, IO2 and IO3 are gathered in bits 5–7 of this byte, apart
            // from those pins' other settings.
            data[ADDRESS_OPTION + 0x06] += (byte)(GetValue_LargeSink(pins[PinType.OKY2]) << 5);
            data[ADDRESS_OPTION + 0x06] += (byte)(GetValue_LargeSink(pins[PinType.IO2]) << 6);
            data[ADDRESS_OPTION + 0x06] += (byte)(GetValue_LargeSink(pins[PinType.IO3]) << 7);

            // 7
            /* 518-521 */
            data[ADDRESS_OPTION + 0x07] = (byte)GetValue_OutputType(pins[PinType.OKY1]);

            // 8
            /* 522-525 */
            data[ADDRESS_OPTION + 0x08] = (byte)GetValue_OutputType(pins[PinType.External_Function]);
            // Output code fills bits 0–4 and the KnightRider flag sits at bit 5, the layout shared
            // by bytes 8 to 11.
            data[ADDRESS_OPTION + 0x08] += (byte)(GetValue_QIO_output(pins[PinType.External_Function]) << 5);

            // 9
            /* 526-529 */
            data[ADDRESS_OPTION + 0x09] = (byte)GetValue_OutputType(pins[PinType.IO3]);
            data[ADDRESS_OPTION + 0x09] += (byte)(GetValue_QIO_output(pins[PinType.IO3]) << 5);

            // 10
            /* 530-533 */
            data[ADDRESS_OPTION + 0x0A] = (byte)GetValue_OutputType(pins[PinType.IO2]);
            data[ADDRESS_OPTION + 0x0A] += (byte)(GetValue_QIO_output(pins[PinType.IO2]) << 5);
            data[ADDRESS_OPTION + 0x0A] += (byte)(GetValue_QIO2_moto(option) << 6);



            // 11
            /* 534-537 */
            data[ADDRESS_OPTION + 0x0B] = (byte)GetValue_OutputType(pins[PinType.IO1]);
            data[ADDRESS_OPTION + 0x0B] += (byte)(GetValue_QIO_output(pins[PinType.IO1]) << 5);

            // 12
            /* 538-540 */
            // [RDM]
            data[ADDRESS_OPTION + 0x0C] = (byte)(option.TableRandom.Value == SwitchType.Open ? 0x01 : 0x00);

            // Bits 1–2 hold the SetRangeValue flags of OKY1 and External_Function, after
            // TableRandom Open in bit 0.
            data[ADDRESS_OPTION + 0x0C] += (byte)(GetValue_OPRDM(pins[PinType.OKY1]) << 1);
            data[ADDRESS_OPTION + 0x0C] += (byte)(GetValue_OPRDM(pins[PinType.External_Function]) << 2);

            // [RU]
            data[ADDRESS_OPTION + 0x0C] += (byte)(GetValue_OPRU(pins[PinType.OKY1]) << 3);
            data[ADDRESS_OPTION + 0x0C] += (byte)(GetValue_OPRU(pins[PinType.External_Function]) << 4);

            // [POB]
            data[ADDRESS_OPTION + 0x0C] += 0x20;
            data[ADDRESS_OPTION + 0x0C] += (byte)((option.POPInterrupt.Value == SwitchType.Open ? 0x01 : 0x00) << 6);
            // Bit 7 is the second-mode POP interrupt: POPInterrupt_2nd under ModeSwitch Close,
            // otherwise a copy of bit 6.
            SwitchType pOBInterrptValue = option.ModeSwitch.Value == SwitchType.Close ? option.POPInterrupt_2nd.Value : option.POPInterrupt.Value;
            data[ADDRESS_OPTION + 0x0C] += (byte)((pOBInterrptValue == SwitchType.Open ? 0x01 : 0x00) << 7);

            // 13
            /* 541-544 */
            data[ADDRESS_OPTION + 0x0D] = (byte)OptionCode_TriggerMode(pins[PinType.OKY1], false, option.ModeSwitch.Value == SwitchType.Close);

            // 14
            /* 545-548 */
            data[ADDRESS_OPTION + 0x0E] = (byte)GetValue_EL_HU_IR(pins[PinType.External_Function].InputOption.TriggerMode);
            // Unlike OKY1's byte, External_Function's high nibble always comes from
            // InputOption_2nd, whatever ModeSwitch is.
            data[ADDRESS_OPTION + 0x0E] += (byte)((GetValue_FS(pins[PinType.External_Function].InputOption.Debounce.Value)) << 3);
            data[ADDRESS_OPTION + 0x0E] += (byte)(GetValue_EL_HU_IR(pins[PinType.External_Function].InputOption_2nd.TriggerMode) << 4);
            data[ADDRESS_OPTION + 0x0E] += (byte)((GetValue_FS(pins[PinType.External_Function].InputOption_2nd.Debounce.Value)) << 7);

            // 15
            /* 549-552 */
            data[ADDRESS_OPTION + 0x0F] = (byte)OptionCode_TriggerMode(pins[PinType.OKY2], option.ModeSwitch.Value == SwitchType.Close, option.ModeSwitch.Value == SwitchType.Close);

            // 16
            /* 553-556 */
            data[ADDRESS_OPTION + 0x10] = (byte)OptionCode_TriggerMode(pins[PinType.IO2], false, option.ModeSwitch.Value == SwitchType.Close);

            // 17
            /* 557-560 */
            data[ADDRESS_OPTION + 0x11] = (byte)GetValue_EL_HU_IR(pins[PinType.IO3].InputOption.TriggerMode);
            // IO3 repeats the External_Function layout, with the high nibble from InputOption_2nd.
            // OKY2's byte above is built with isModeSwitchPin equal to ModeSwitch Close, so under
            // ModeSwitch its high nibble is 0.
            data[ADDRESS_OPTION + 0x11] += (byte)(GetValue_FS(pins[PinType.IO3].InputOption.Debounce.Value) << 3);

            data[ADDRESS_OPTION + 0x11] += (byte)(GetValue_EL_HU_IR(pins[PinType.IO3].InputOption_2nd.TriggerMode) << 4);
            data[ADDRESS_OPTION + 0x11] += (byte)(GetValue_FS(pins[PinType.IO3].InputOption_2nd.Debounce.Value) << 7);

            // 第1及2段OKY2指定序列號
            /* 561 */
            data[ADDRESS_OPTION + 0x12] = 0;
            // Stores 0x80 minus the number of sentences in the OKY1 range. Example: Range.Value 9
            // gives 128 − 10 = 118 (0x76). Bit 7 is left for the LVR setting below.
            if (pins[PinType.OKY1].Range.Enabled)
            {
                data[ADDRESS_OPTION + 0x12] = (byte)(ADDRESS_START_TABLE_OKY2 - (pins[PinType.OKY1].Range.Value + 1));
            }

            /* 562 */
            data[ADDRESS_OPTION + 0x13] = 0x7f;
            // 0x7F when ModeSwitch is not Close or the second-mode OKY1 range is disabled;
            // otherwise the same formula with Range_2nd.
            if (option.ModeSwitch.Value == SwitchType.Close && pins[PinType.OKY1].Range_2nd.Enabled)
            {
                data[ADDRESS_OPTION + 0x13] = (byte)(ADDRESS_START_TABLE_OKY2 - (pins[PinType.OKY1].Range_2nd.Value + 1));
            }

            // 20
            /* 562-565 */
            // 低電壓偵側設定
            data[ADDRESS_OPTION + 0x14] = 0x3f;
            // Under LVR Close the voltage choice is split over bits 6–7 of byte 0x14 and bit 7 of
            // byte 0x12. V17 and unlisted values give 00 and 0, V18 01/0, V19 10/0, V20 11/0, V21
            // 00/1 and V22 01/1. The &= 0x7F on byte 0x12 keeps the sentence count written above.
            // With LVR not Close the byte stays 0x3F.
            if (option.LVR.Value == SwitchType.Close)
            {
                switch (option.LVRVoltage.Value)
                {
                    case VoltageType.V17:
                    default:
                        data[ADDRESS_OPTION + 0x14] &= 0x3f;
                        data[ADDRESS_OPTION + 0x14] |= 0x00;

                        data[ADDRESS_OPTION + 0x12] &= 0x7f;

                        break;

                    case VoltageType.V18:
                        data[ADDRESS_OPTION + 0x14] &= 0x3f;
                        data[ADDRESS_OPTION + 0x14] |= 0x40;

                        data[ADDRESS_OPTION + 0x12] &= 0x7f;

                        break;

                    case VoltageType.V19:
                        data[ADDRESS_OPTION + 0x14] &= 0x3f;
                        data[ADDRESS_OPTION + 0x14] |= 0x80;

                        data[ADDRESS_OPTION + 0x12] &= 0x7f;

                        break;

                    case VoltageType.V20:
                        data[ADDRESS_OPTION + 0x14] &= 0x3f;
                        data[ADDRESS_OPTION + 0x14] |= 0xc0;

                        data[ADDRESS_OPTION + 0x12] &= 0x7f;

                        break;

                    case VoltageType.V21:
                        data[ADDRESS_OPTION + 0x14] &= 0x3f;
                        data[ADDRESS_OPTION + 0x14] |= 0x00;

                        data[ADDRESS_OPTION + 0x12] &= 0x7f;
                        data[ADDRESS_OPTION + 0x12] |= 0x80;

                        break;

                    case VoltageType.V22:
                        data[ADDRESS_OPTION + 0x14] &= 0x3f;
                        data[ADDRESS_OPTION + 0x14] |= 0x40;

                        data[ADDRESS_OPTION + 0x12] &= 0x7f;
                        data[ADDRESS_OPTION + 0x12] |= 0x80;

                        break;
                }
            }

            // 21
            /* 566-569 */
            // PWM抗噪音設定
            data[ADDRESS_OPTION + 0x15] = 0x3f;

            // Bits 6–7 hold the anti-noise level: Decibel60 sets bit 7, Decibel30 sets bit 6, and
            // anything else sets neither. Bits 0–5 stay at 0x3F.
            switch (option.PWMAntiNoise.Value)
            {
                case Decibel.Decibel60:
                    data[ADDRESS_OPTION + 0x15] &= 0x3f;
                    data[ADDRESS_OPTION + 0x15] |= 0x80;
                    break;

                case Decibel.Decibel30:
                    data[ADDRESS_OPTION + 0x15] &= 0x3f;
                    data[ADDRESS_OPTION + 0x15] |= 0x40;
                    break;

                default:
                    data[ADDRESS_OPTION + 0x15] &= 0x3f;
                    data[ADDRESS_OPTION + 0x15] |= 0x00;
                    break;
            }

            // 22
            // 570-572
            data[ADDRESS_OPTION + 0x16] = 0;

            // 23
            // 573-576
            data[ADDRESS_OPTION + 0x17] = 0x4c;         // default

            // SetRangeValue on OKY1 adds bit 5, turning 0x4C into 0x6C.
            if (pins[PinType.OKY1].InputOption.TriggerFunction.Value == PinTriggerFunciton.SetRangeValue)
            {
                data[ADDRESS_OPTION + 0x17] = 0x6c;
            }

            // 24
            // 577-580
            data[ADDRESS_OPTION + 0x18] = 0x3A;
            // 0x3A leaves bits 0 and 2 clear for the OP_CC flag and the V41 VDD flag.
            data[ADDRESS_OPTION + 0x18] += (byte)GetValue_OP_CC(pins);
            data[ADDRESS_OPTION + 0x18] += (byte)((option.VDD.Value == VoltageType.V41 ? 1 : 0) << 2);

            // 25
            // 581-584   
            data[ADDRESS_OPTION + 0x19] = 0x07;
            data[ADDRESS_OPTION + 0x19] += (byte)((option.AntiNoise.Value == SwitchType.Close ? 1 : 0) << 7);

            // Bytes 0x1A–0x1D are not written and keep the value left by Build's clear of the
            // buffer.
            data[ADDRESS_OPTION + 0x1E] = 0x76;         // Key_IRQ=76h
            data[ADDRESS_OPTION + 0x1F] = 0x80;
            #endregion 選項區塊
        }

        /// <summary>
        /// Writes the scale tables into the header. The 5-bit list is split at samples × cycle
        /// entries. The first part goes to 0x220 with 15 cycles, or to 0x300 with 8 cycles under
        /// SecondQIO, and the rest goes to 0x400. The 6-bit list goes to 0x800. Each entry takes
        /// two bytes via SetScaleCode.
        /// </summary>
        private void GenerateScale(byte[] data)
        {
            var scales = NY3MAOTPGenerater.GetScale_5Bits();
            Dictionary<ScaleType, ushort[,]> voScale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3MA2);
            // Only the second dimension of the NY3MA2 Unit2 array is used, as the sample count.
            // Example: were it 4 with cycle 15, the first 60 entries would fill 120 bytes from
            // 0x220.
            int samples = voScale[ScaleType.Unit2].GetLength(1);

            int cycle = SecondQIO ? (8) : 15;
            int address = SecondQIO ? ADDRESS_1_CYCLE_DUAL_SIDE_SCALE : ADDRESS_QIO_SCALE;

            for (int i = 0; i < (samples * cycle); i++)
            {
                SetScaleCode(data, ref address, scales[i]);
            }

            address = ADDRESS_2_CYCLE_DUAL_SIDE_SCALE;

            // Resumes at the split index, so no entry is written twice or skipped.
            for (int i = (samples * cycle); i < scales.Length; i++)
            {
                SetScaleCode(data, ref address, scales[i]);
            }

            scales = NY3MAOTPGenerater.GetScale_6Bits();
            address = ADDRESS_2_CYCLE_SINGLE_SIDE_SCALE;

            foreach (var item in scales)
            {
                SetScaleCode(data, ref address, item);
            }
        }

        #endregion

        #region GenerateBinFile

        /// <summary>
        /// Converts an encoder step to an exported NY3DBStep. The sentence number becomes 1-based,
        /// section type is 0 for Voice and 1 otherwise, and enum settings become their
        /// descriptions. Section.Value is dereferenced, so each step passed here needs a section.
        /// </summary>
        private NY3DBStep GetStep(NY3Step step)
        {
            var result = new NY3DBStep
            {
                Sentence = step.SentenceNO + 1,
                SectionType = (byte)(step.Section.Value.SectionType == SectionType.Voice ? 0 : 1),    // VOICE = 0; MUTE = 1
                SectionIndex = step.Section.Value.Index,
                PlaySpeed = (int)step.PlaySpeed.Value,
                IsEnd = step.IsEndStep,
                Invert = step.Invert.Value.GetDescription(),
                // output
                OutputSignal =
                {
                    [PinType.OKY1] = step.OutputSignal[PinType.OKY1].Value.GetDescription(),
                    [PinType.QIO1] = step.OutputSignal[PinType.QIO1].Value.GetDescription(),
                    [PinType.QIO2] = step.OutputSignal[PinType.QIO2].Value.GetDescription(),
                    [PinType.QIO3] = step.OutputSignal[PinType.QIO3].Value.GetDescription(),
                    [PinType.External_Function] = step.OutputSignal[PinType.External_Function].Value.GetDescription(),
                }
            };

            return result;
        }



        #endregion



        /// <summary>
        /// Lays out the voice sections after the step area. address arrives as 0x1000, and the step
        /// size is added to it. Each section then gets Address = start + bytes so far, and its
        /// EncodeData_EV is appended and padded with 0xFF to VoiceLengthAligment. Example: a step
        /// size of 64 puts the first section at 0x1040. GetStep encodes these addresses, so this
        /// must run before GenerateStep.
        /// </summary>
        protected override byte[] GenerateVoiceData(QSpeechProject project, int address)
        {
            // CaculateStepSize also refreshes InsertVertualMute.
            address += CaculateStepSize(project);
            var data = new List<byte>();

            foreach (var section in project.VoiceSection.Items)
            {
                section.Address = address + data.Count;
                data.AddRange(section.EncodeData_EV);

                while (data.Count % project.Chip.VoiceLengthAligment > 0)
                {
                    data.Add(0xFF);
                }
            }

            return data.ToArray();
        }

        /// <summary>
        /// Encodes an address as two 5-bit bytes in 16-byte units, bits 4–8 then bits 9–13. Only
        /// multiples of 16 below 0x4000 are kept whole. Example: 0x1010 becomes 1 and 8, and 0xFFFF
        /// becomes 0x1F and 0x1F.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, int address, int value)
        {
            data[address] = (byte)((value >> 4) & 0x1f);
            data[address + 1] = (byte)((value >> 9) & 0x1f);
        }

        /// <summary>
        /// Throws on the first broken rule, in this order: base checks, sentence count over its
        /// maximum (E0052), total steps over 1536 (E0053), OKY1 ranges (E0024), and OKY2 and IO2
        /// ranges (E0033). Then come the POP sentences on both pages, a ModeSwitch and TableRandom
        /// Close project whose two OKY1 range values differ (E0003), and finally the step output
        /// signals.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            base.CheckProjectForBuild(project);

            var option = project.Option as NY3Option;

            // 起始信號對照表
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);

            if (project.Sentences[StepTableType.NY3StepTable].SentenceCount > project.Sentences[StepTableType.NY3StepTable].MaxSentenceCount)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052,
                    string.Format("{0}", project.Sentences[StepTableType.NY3StepTable].MaxSentenceCount)));
            }

            // CaculateStepCount also sets InsertVertualMute.
            if (CaculateStepCount(project) > MAX_STEP_COUNT)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053));
            }

            if (!CheckForSetneceRange(pins[PinType.OKY1].Range))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[PinType.OKY1].Text, pins[PinType.OKY1].InputOption.TriggerFunction.List[pins[PinType.OKY1].InputOption.TriggerFunction.Value].Text, string.Empty));
            }

            if (!CheckForSetneceRange(pins[PinType.OKY1].Range_2nd))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[PinType.OKY1].Text, pins[PinType.OKY1].InputOption.TriggerFunction.List[pins[PinType.OKY1].InputOption.TriggerFunction.Value].Text, " (2nd Mode)"));
            }

            foreach (var pin in new PinType[] { PinType.OKY2, PinType.IO2 })
            {
                if (!CheckForSetneceRange(pins[pin].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[pin].Text, string.Empty));
                }

                if (!CheckForSetneceRange(pins[pin].Range_2nd))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[pin].Text, " (2nd Mode)"));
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

            // Range and Range_2nd values are compared whether or not they are enabled.
            if (option.ModeSwitch.Value == SwitchType.Close
                && option.TableRandom.Value == SwitchType.Close
                && project.Pins[PinType.OKY1].Range.Value != project.Pins[PinType.OKY1].Range_2nd.Value)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0003));
            }

            CheckStepOutputSignal(project);
        }

        /// <summary>
        /// Produces the EV image. The steps run in a fixed order: voice before steps, since step
        /// records encode section addresses; steps before the header, since step addresses are
        /// assigned there; and both flags before scale and options.
        /// </summary>
        public override byte[] Build(QSpeechProject project)
        {
            CheckProjectForBuild(project);

            SecondQIO = NY3MARule.GetQIOType(project) == QIoType.SecondQIO;
            InsertVertualMute = IsInsertVirtualMute(project);

            #region 語音檔

            byte[] voice = GenerateVoiceData(project, ADDRESS_STEP_AND_VOICE_ROM);

            #endregion 語音檔

            #region Step

            byte[] step = GenerateStep(project);

            #endregion Step

            #region 選項，起始信號對照表，比例表

            // The header is exactly 0x1000 bytes, so the appended step data starts at image offset
            // 0x1000, the base of every step and section address.
            byte[] option = new byte[ADDRESS_STEP_AND_VOICE_ROM];
            ByteArrayMethod.Clear(option, 0, option.Length);

            GenerateStartTable(option, project);
            GenerateScale(option);
            GenerateOption(option, project);
            #endregion 選項，起始信號對照表，比例表

            #region OUTPUT DATA

            List<byte> data = new List<byte>();
            data.AddRange(option);
            data.AddRange(step);
            data.AddRange(voice);

            // An image shorter than 8473 bytes is padded with 0xFF; a longer one keeps its length.
            // The fixed positions below land on whatever step, voice or padding byte sits there.
            while (data.Count  < 8473)
            {
                data.Add(0xFF);
            }

            // 8458
            data[8458] = (byte)(data[8458] & 0x1f);
            // Bytes 8458–8460 each keep their low five bits and receive a fixed value in bits 5–7:
            // 0xC0, 0x40 and 0x00.
            data[8458] += 0xC0;
            // 8459
            data[8459] = (byte)(data[8459] & 0x1F);
            data[8459] += 0X40;
            // 8460
            data[8460] = (byte)(data[8460] & 0x1F);
            data[8460] += 0x00;


            // code
            data[8472] = (byte)(data[8472] & 0x1f);
            // Byte 8472 likewise keeps its low five bits, and the EV selection code for
            // ChipSeries.NY3DB is added on top.
            data[8472] += (byte)GetEVSelectionCode(ChipSeries.NY3DB);

            #endregion

            return data.ToArray();
        }

        /// <summary>
        /// Packages a project with already built EV and OTP bytes into an NY3MABinFile. The file
        /// gets the chip series, a tool-version chunk, the voice and mute sections, both pages'
        /// sentence steps, and the range and POP settings. ev and otp are stored as given.
        /// </summary>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            // G2 chips are tagged NY3MA2_G2; every other generation is tagged NY3.
            var series = OtpManager.GetBody(project.Chip.List[project.Chip.Value].Text).Generation == ChipGeneration.G2 ? Quaneno.Core.ChipSeries.NY3MA2_G2 : Quaneno.Core.ChipSeries.NY3;

            var result = new NY3MABinFile(new BinFileInfo($"{project.Chip.Value}", string.Empty, series, project.Info.Client.Value), new AssemblyProductAttribute("Q-Speech"), BinFileFactory.QuanenoProductVersion);

            result.QSpeechBinFileInfo.RecommendedIC = string.Empty;
            result.QSpeechBinFileInfo.UsedRom = project.Chip.RomUsed;

            #region Tool Version Info

            var tools = new QuanenoRiffToolInfo();
            var tmp = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor,
                    BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision);

            tools.Tools.Add("Q-Speech " + tmp.FullVersion);

            result.ExternChunk.Add(tools);

            #endregion

            #region Section

            // Only sections with a file name or a mute length are exported. JumpRomSize adds the
            // mute length to the encoded length, TestJumpRomSize is the encoded length alone, and
            // SectionRomCount divides the ROM size by VoiceLengthAligment in integer division.
            foreach (var section in project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0))
            {
                result.VoiceSections.Add(new NY3VoiceSection()
                {
                    FilePath = section.Path.Value,
                    FileName = section.FileName,
                    SampleRate = section.SampleRate,
                    PlaySpeed = (int)section.PlaySpeed.Value,
                    Factor = section.Factor.Value.GetDescription(),

                    SourceLength = section.SourceData.Length,
                    JumpRomSize = section.EncodeData_EV.Length + section.Mute.Value,
                    TestJumpRomSize = section.EncodeData_EV.Length,
                    SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment,
                    RomSize = section.RomSize_EV,
                    OtpRomSize = section.RomSize_OTP,

                    BaseMute = (byte)section.BaseMute,
                });
            }

            // Mute sections of zero length are skipped.
            foreach (var section in project.MuteSection.Items.Where(section => section.Mute.Value > 0))
            {
                result.MuteSections.Add(new MuteSection()
                {
                    MuteLength = section.Mute.Value,
                    PlaySpeed = (int)section.PlaySpeed.Value
                });
            }

            #endregion

            #region Sentince

            // Maps each page's NY3StepTable to the list it fills: page one into Sentences, page
            // two into Sentences_2nd. A disabled table leaves its list untouched.
            Dictionary<NY3StepTable, List<IStep>> Sentences = new Dictionary<NY3StepTable, List<IStep>>();
            Sentences.Add(project.Sentences[StepTableType.NY3StepTable], result.Sentences[StepTableType.NY3StepTable]);
            Sentences.Add(project.Sentences_Page2[StepTableType.NY3StepTable], result.Sentences_2nd[StepTableType.NY3StepTable]);

            foreach (var sentence in Sentences)
            {
                if (sentence.Key.Enabled)
                {
                    foreach (var step in sentence.Key)
                    {
                        sentence.Value.Add(GetStep(step));
                    }
                }
            }

            #endregion

            #region Range & POP

            Dictionary<PinType, StepTableType> Ranges = new Dictionary<PinType, StepTableType>();
            Ranges.Add(PinType.OKY1, StepTableType.NY3StepTable);

            foreach (var set in Ranges)
            {
                var pin = project.Pins[set.Key] as NY3Pin;

                // -1 marks a range that is disabled, or a pin that is missing from the cast as
                // NY3Pin.
                result.Range[set.Value] = pin == null || !pin.Range.Enabled ? -1 : pin.Range.Value;
                result.Range_2nd[set.Value] = pin == null || !pin.Range_2nd.Enabled ? -1 : pin.Range_2nd.Value;
            }

            foreach (var pinType in new PinType[] { PinType.OKY2, PinType.IO2 })
            {
                var pin = project.Pins[pinType] as NY3Pin;

                result.Pin_Sentence[pinType].Range = pin == null || !pin.Range.Enabled ? -1 : pin.Range.Value;
                result.Pin_Sentence_2nd[pinType].Range = pin == null || !pin.Range_2nd.Enabled ? -1 : pin.Range_2nd.Value;
            }

            // -1 likewise marks a disabled POP sentence.
            result.POP_Sentence.Range = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.Value : -1;
            result.POP_Sentence_2nd.Range = project.Sentences_Page2.POPSentence.Enabled ? project.Sentences_Page2.POPSentence.Value : -1;

            #endregion

            result.EvData = ev;

            result.OtpData = otp;

            return result;
        }

        /// <summary>
        /// Computed by a new NY3DBEVGenerater, which shares none of this instance's state.
        /// </summary>
        public override int CaculateTotalROMSize(QSpeechProject project)
        {
            // NT3MA012348B 同 DB
            return new NY3DBEVGenerater().CaculateTotalROMSize(project);
        }

        /// <summary>
        /// The body argument is not used; the DB generator is always called with ICBody.NY3D065B.
        /// </summary>
        public override int CaculateVoiceSize(ICBody body,NY3Section section)
        {
            // NT3MA012348B 同 DB
            return new NY3DBEVGenerater().CaculateVoiceSize(ICBody.NY3D065B, section);
        }
    }
}
