/*
 * Assembles a ROM image for a QSpeechProject from three parts in order: a zero-filled option
 * region of ADDRESS_STEP_AND_VOICE_ROM bytes that derived classes fill with scale codes, start
 * tables and options, then the step bytes from GenerateStep, then the voice data. Voice data is
 * built first because it assigns each section's Address, which GenerateVoiceStep encodes into step
 * records. The remaining helpers pack option bits, fixed-length step records and 2-byte
 * start-table entries, and estimate ROM size. The virtual properties let a derived generator
 * change addresses, alignments and lengths.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal abstract class AbstractNY3PBGenerater: IOTPBuilder
    {
        /// <summary>
        /// Fixed offsets and sizes shared by derived generators; unlike the virtual properties
        /// further down, these cannot be overridden.
        /// </summary>
        public const int ADDRESS_SENTENCE_TABLE_IO1_PAGE2 = 504;
        public const int ADDRESS_SENTENCE_TABLE_IO2_PAGE2 = 506;
        public const int ADDRESS_SENTENCE_TABLE_IO3_PAGE2 = 508;
        public const int ADDRESS_SENTENCE_TABLE_POP_PAGE2 = 510;
        public const int ADDRESS_SENTENCE_TABLE_OKY1 = 0x0;
        public const int ADDRESS_SENTENCE_TABLE_OKY2_PAGE2 = 384;
        public const int ADDRESS_SENTENCE_TABLE_IO3 = 252;
        public const int ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 = 256;
        public const int ADDRESS_STEP_TABLE_START = 4112;
        public const int SCALE_TABLE_LENGTH = 16;
        public const int ALIGNMENT_STEP = 16;
        public const int MIN_MUTE_LENGTH = 128;

        /// <summary>
        /// Maps each supported PlaySpeed to the code written into step byte 4, numbered 0 to 0x1B
        /// in ascending speed order. Looking up an unlisted speed throws KeyNotFoundException, and
        /// GetOTPFitMute only ever picks speeds from this table.
        /// </summary>
        internal class PlaySpeedTable_3PB:Dictionary<PlaySpeed,byte>
        {
            public PlaySpeedTable_3PB()
            {
                this[PlaySpeed.F3800] = 0;
                this[PlaySpeed.F3900] = 1;
                this[PlaySpeed.F4000] = 2;
                this[PlaySpeed.F4100] = 3;
                this[PlaySpeed.F4300] = 4;
                this[PlaySpeed.F4400] = 5;
                this[PlaySpeed.F4600] = 6;
                this[PlaySpeed.F4800] = 7;
                this[PlaySpeed.F5000] = 8;
                this[PlaySpeed.F5200] = 9;
                this[PlaySpeed.F5500] = 10;
                this[PlaySpeed.F5700] = 11;
                this[PlaySpeed.F6000] = 12;
                this[PlaySpeed.F6300] = 13;
                this[PlaySpeed.F6700] = 14;
                this[PlaySpeed.F7100] = 15;
                this[PlaySpeed.F7500] = 0x10;
                this[PlaySpeed.F8000] = 0x11;
                this[PlaySpeed.F8600] = 0x12;
                this[PlaySpeed.F9200] = 0x13;
                this[PlaySpeed.F10000] = 20;
                this[PlaySpeed.F10900] = 0x15;
                this[PlaySpeed.F12000] = 0x16;
                this[PlaySpeed.F13300] = 0x17;
                this[PlaySpeed.F15000] = 0x18;
                this[PlaySpeed.F17100] = 0x19;
                this[PlaySpeed.F20000] = 0x1A;
                this[PlaySpeed.F24000] = 0x1B;
            }
        }
        protected AbstractNY3PBGenerater()
        {
        }

        protected abstract void GenerateStartTable(byte[] data, QSpeechProject project);
        /// <summary>
        /// Builds an 8-byte pseudo step. isEndStep chooses 31 or 15 for byte 2, isZeroMute chooses
        /// 31 or 30 for byte 5, and byte 4 holds the code for F24000 (0x1B).
        /// </summary>
        protected virtual IEnumerable<byte> GenerateVirtualMuteSection(bool isEndStep = true,bool isZeroMute = false)
        {
            return new List<byte>
            {
                255,
                255,
                (byte)(isEndStep?31:15),
                31,
                PlaySpeedTable[PlaySpeed.F24000],
                (byte)(isZeroMute?31:30),
                31,
                23
            };
        }

        /// <summary>
        /// Speed-code lookup shared by the step writers and GetOTPFitMute.
        /// </summary>
        protected AbstractNY3PBGenerater.PlaySpeedTable_3PB PlaySpeedTable = new AbstractNY3PBGenerater.PlaySpeedTable_3PB();
        protected abstract void GenerateOption(byte[] data, QSpeechProject project);
        protected abstract void GenerateScaleCode(byte[] data, QSpeechProject project);
        protected abstract byte[] GenerateStep(QSpeechProject project);


        /// <summary>
        /// Overridable layout values. The defaults give a 4096-byte option region, 128-byte voice
        /// alignment, 8-byte steps and 2-byte start-table entries.
        /// </summary>
        protected virtual int ADDRESS_SENTENCE_TABLE_OKY2
        {
            get
            {
                return 128;
            }
        }

        protected virtual int ADDRESS_SENTENCE_TABLE_IO1
        {
            get
            {
                return 248;
            }
        }

        protected virtual int ADDRESS_SENTENCE_TABLE_IO2
        {
            get
            {
                return 250;
            }
        }

        protected virtual int ADDRESS_SENTENCE_TABLE_POP
        {
            get
            {
                return 254;
            }
        }

        protected virtual int ADDRESS_STEP_AND_VOICE_ROM
        {
            get
            {
                return 4096;
            }
        }
        protected virtual int VOICE_ALIGNMENT
        {
            get
            {
                return 128;
            }
        }

        protected virtual int STEP_LENGTH
        {
            get
            {
                return 8;
            }
        }
        
        protected virtual int START_TABLE_LENGTH
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// CaculateStepSize counts step bytes up to this size as free and reports only the aligned
        /// excess, doubled.
        /// </summary>
        protected virtual int RESERVE_ROM_SIZE
        {
            get
            {
                return 128;
            }
        }




        /// <summary>
        /// GenerateVoiceData runs first, so every section Address is already set when GenerateStep
        /// runs. Because the option region is placed first, steps begin at offset
        /// ADDRESS_STEP_AND_VOICE_ROM in the result.
        /// </summary>
        public virtual byte[] Build(QSpeechProject project)
        {
            var voices = GenerateVoiceData(project);
            var steps = GenerateStep(project);
            var opt = new byte[ADDRESS_STEP_AND_VOICE_ROM];
            ByteArrayMethod.Clear(opt, 0, opt.Length);
            GenerateScaleCode(opt, project);
            GenerateStartTable(opt, project);
            GenerateOption(opt, project);
            var result = new List<byte>();
            result.AddRange(opt);
            result.AddRange(steps);
            result.AddRange(voices);
            return result.ToArray();
        }

        public virtual int CaculateVoiceSize(ICBody body, NY3Section section, bool sizeAlignment = true)
        {
            // The result depends only on the encoded length, which is rounded up to
            // VOICE_ALIGNMENT and doubled. For example, 200 bytes becomes 256 and is reported as
            // 512. A section with no encoded data reports 0.
            return section.EncodeData_OTP == null ? 0 : DataAlignment(section.EncodeData_OTP.Length, VOICE_ALIGNMENT) * 2;
        }

        /// <summary>
        /// Rounds up to the next multiple of alignment. For example, 200 with 128 gives 200 + (128
        /// - 72) = 256. Exact multiples, including 0, come back unchanged, and an alignment of 0
        /// throws DivideByZeroException.
        /// </summary>
        protected int DataAlignment(int length,int alignment)
        {
            return length + (length % alignment == 0 ? 0 : alignment - (length % alignment));
        }

        public virtual int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true)
        {
            // Both terms use the same doubled unit: doubled aligned voice sizes plus the doubled
            // step excess.
            return project.VoiceSection.Items.Sum(section => CaculateVoiceSize(project.Chip.RecommedIC, section)) + CaculateStepSize(project);
        }

        /// <summary>
        /// Counts only enabled sentence tables, aligns the total to VOICE_ALIGNMENT, then subtracts
        /// RESERVE_ROM_SIZE. For example, 300 step bytes align to 384 and report (384 - 128) * 2 =
        /// 512, while any total up to 128 reports 0.
        /// </summary>
        protected virtual int CaculateStepSize(QSpeechProject project)
        {
            var result = project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection));
            result = DataAlignment(result, VOICE_ALIGNMENT);
            return result <= RESERVE_ROM_SIZE ? 0 : (result - RESERVE_ROM_SIZE) * 2;
        }
        /// <summary>
        /// Each step with a section adds STEP_LENGTH for a voice section and another STEP_LENGTH
        /// when its mute is positive, so one step can cost 16 bytes. Steps without a section add
        /// nothing.
        /// </summary>
        private int CaculateStepSize(System.Collections.ObjectModel.ObservableCollection<NY3Sentence> sentences)
        {
            if (sentences != null)
            {
                int length = 0;
                foreach (var sentence in sentences)
                {
                    foreach (var step in sentence.Where(step=>step.Section.Value!=null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                        {
                            length += STEP_LENGTH;
                        }
                        if (step.Section.Value.Mute.Value > 0)
                        {
                            length += STEP_LENGTH;
                        }
                    }
                    // The running total is aligned here, not the sentence's own length, so each
                    // sentence starts on a 16-byte boundary. For example, one voice step gives 8,
                    // which becomes 16; a second sentence with a voice and a mute then reaches 32.
                    length = DataAlignment(length, ALIGNMENT_STEP);
                }
                if (length > 0)
                {
                    // Adds one extra ALIGNMENT_STEP block once for a non-empty table, which turns
                    // the example above into 48.
                    length += ALIGNMENT_STEP;
                }
                return length;
            }
            return 0;
        }

        protected virtual byte[] GenerateVoiceData(QSpeechProject project)
        {
            // Halving undoes the doubling in CaculateStepSize. With 384 aligned step bytes the
            // start is 4096 + 128 + 256 = 4480; with 128 or fewer step bytes it is 4096 + 128.
            var voiceStartAddress = ADDRESS_STEP_AND_VOICE_ROM + VOICE_ALIGNMENT + CaculateStepSize(project) / 2;
            var result = new List<byte>();
            foreach (var section in project.VoiceSection.Items)
            {
                // The address is assigned before the data check, so a section with no encoded data
                // shares its address with the next section.
                section.Address = voiceStartAddress + result.Count;
                if (section.EncodeData_OTP != null)
                {
                    result.AddRange(section.EncodeData_OTP);
                    // The start address is itself a multiple of 128, so padding each voice with
                    // 255 up to VOICE_ALIGNMENT keeps every section Address a multiple of 128.
                    while (result.Count % VOICE_ALIGNMENT > 0)
                    {
                        result.Add(255);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Puts the input mode in bits 0 to 1 (Busy 3, LEVEL_ACTIVE 2, OK_CONDITION 1, otherwise
        /// 0). Bit 2 is set only for an input pin when inputCondittion is true, so a Busy input pin
        /// gives 7.
        /// </summary>
        protected byte OptionCode_InputType(NY3Pin pin, bool inputCondittion=true)
        {
            byte result = 0;
            if (pin.InputOption.InputType.Value == PinInputType.Busy)
            {
                result += 3;
            }
            else if (pin.InputOption.InputType.Value == PinInputType.LEVEL_ACTIVE)
            {
                result += 2;
            }
            else if (pin.InputOption.InputType.Value == PinInputType.OK_CONDITION)
            {
                result += 1;
            }
            
            if (pin.IO.Value == PinIoModeType.Input && inputCondittion)
            {
                result += 4;
            }
            return result;
        }
        /// <summary>
        /// Returns one code per output type. Five types map to multiples of 4 (20 down to 4), the
        /// two INVERT types share 3, H_BIT_ACTIVE and L_BIT_ACTIVE give 2 and 1, and any other type
        /// gives 0. Every test is an equality check, so their order does not affect the result.
        /// </summary>
        protected byte OptionCode_OutputType(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.OK_CONDITION_H_BIT_ACTIVE)
            {
                return 5 * 4;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.LEVEL_ACTIVE_H_BIT_ACTIVE)
            {
                return 4 * 4;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.OK_CONDITION)
            {
                return 3 * 4;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.PULSE_ACTIVE)
            {
                return 2 * 4;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.LEVEL_ACTIVE)
            {
                return 1 * 4;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.OK_CONDITION_INVERT || pin.OutputOption.OutputType.Value == PinOutputType.LEVEL_ACTIVE_INVERT)
            {
                return 3;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.H_BIT_ACTIVE)
            {
                return 2;
            }
            if (pin.OutputOption.OutputType.Value == PinOutputType.L_BIT_ACTIVE)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This is a separate flag for pulse output, which OptionCode_OutputType also codes as 8.
        /// </summary>
        protected byte OptionCode_OutputType2(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.PULSE_ACTIVE)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds a 3-bit value: bit 0 for EL Low, bit 1 for UH Raising and bit 2 for RI Raising.
        /// For example, EL Low with UH Raising and RI not Raising gives 3.
        /// </summary>
        protected int GetValue_EL_HU_IR(NY3PinTriggerMode triggerMode)
        {
            return (triggerMode.EL.Value == PinTriggerMode1.Low ? 1 : 0)
                + ((triggerMode.UH.Value == PinTriggerMode2.Raising ? 1 : 0) << 1)
                + ((triggerMode.RI.Value == PinTriggerMode3.Raising ? 1 : 0) << 2);
        }

        /// <summary>
        /// Returns 1 for no debounce and 0 for any other DebounceType.
        /// </summary>
        protected int GetValue_FS(DebounceType debounce)
        {
            return debounce == DebounceType.ms_None ? 1 : 0;
        }

        /// <summary>
        /// Packs bits 4 to 8 of the address into the first byte and bits 9 to 13 into the second.
        /// The low four bits are dropped, so only 16-byte-aligned addresses are stored exactly. For
        /// example, 4480 (0x1180) gives 0x18 and 8.
        /// </summary>
        protected virtual void GenerateStartTable(byte[] data,int startAddress, int address)
        {
          
            data[startAddress] = (byte)((address >> 4) & 0x1F);
            data[startAddress + 1] = (byte)((address >> 9) & 0x1F);
        }
        /// <summary>
        /// Writes one entry per sentence, START_TABLE_LENGTH bytes apart, from the Address of that
        /// sentence's first step, so each sentence needs at least one step.
        /// </summary>
        protected void GenerateStartTable(byte[] data,int startAddress, System.Collections.ObjectModel.ObservableCollection<NY3Sentence> sentences)
        {
            for (int i = 0; i < sentences.Count; i++)
            {
                GenerateStartTable(data, startAddress + i * START_TABLE_LENGTH, (int)sentences[i][0].Address);
            }
        }
        /// <summary>
        /// Writes the same address into each entry from start up to end. With 2-byte entries, an
        /// odd end - start puts the last entry's second byte at end.
        /// </summary>
        protected virtual void FillStartTable(byte[] data, int start, int end, int address)
        {
            for (int i = start; i < end; i += START_TABLE_LENGTH)
            {
                data[i] = (byte)((address >> 4) & 0x1F);
                data[i + 1] = (byte)((address >> 9) & 0x1F);
            }
        }
        /// <summary>
        /// Pads the end, zero-mute pseudo step with alignmentValue up to ALIGNMENT_STEP, giving 16
        /// bytes with the default 8-byte step.
        /// </summary>
        protected byte[] GenerateReserveStep(byte alignmentValue)
        {
            List<byte> result = new List<byte>();
            result.AddRange(GenerateVirtualMuteSection(true,true));
            while(result.Count % ALIGNMENT_STEP != 0)
            {
                result.Add(alignmentValue);
            }
            return result.ToArray();
        }
        /// <summary>
        /// Rebases the section Address by MIN_MUTE_LENGTH and doubles it before splitting its bits.
        /// For example, Address 4224 gives (4224 - 128) * 2 = 8192 (0x2000), so byte 5 is 1, byte 6
        /// is 2 and byte 7 is 0x18.
        /// </summary>
        protected byte[] GenerateVoiceStep(NY3Step step)
        {
            var result = new byte[STEP_LENGTH];
            result[0] = 255;
            result[1] = 255;
            result[2] = 0;
            result[3] = 0;
            result[4] = PlaySpeedTable[step.Section.Value.PlaySpeed.Value];
            var address = (step.Section.Value.Address - MIN_MUTE_LENGTH) * 2;
            // The 0x1E mask places bits 8 to 11 of the doubled address in bits 1 to 4, and the + 1
            // sets bit 0.
            result[5] = (byte)((((address >> 7) & 0x1E) + 1));
            result[6] = (byte)((address >> 12) & 0x1F);
            result[7] = (byte)((address >> 17) & 0x07);
            // The two step kinds differ in this added value: 0x18 here and 0x10 in
            // GenerateMuteStep.
            result[7] += 0x18;
            return result;
        }
        /// <summary>
        /// Encodes 0x100000 - muteLength - MIN_MUTE_LENGTH split into bits 7 to 11, 12 to 16 and 17
        /// to 19. Bits below 7 are dropped, so the multiples of 128 produced by GetOTPFitMute
        /// encode exactly. For example, 1024 gives 0xFFB80, so bytes 5 to 7 are 23, 31 and 7 +
        /// 0x10.
        /// </summary>
        protected byte[] GenerateMuteStep(int muteLength, PlaySpeed playSpeed)
        {
            var result = new byte[STEP_LENGTH];
            result[0] = 255;
            result[1] = 255;
            result[2] = 0;
            result[3] = 0;
            result[4] = PlaySpeedTable[playSpeed];
            result[5] = (byte)(((0x100000 - muteLength - MIN_MUTE_LENGTH) >> 7) & 0x1F);
            result[6] = (byte)(((0x100000 - muteLength - MIN_MUTE_LENGTH) >> 12) & 0x1F);
            result[7] = (byte)(((0x100000 - muteLength - MIN_MUTE_LENGTH) >> 17) & 0x07);
            result[7] += 0x10;
            return result;
        }
        /// <summary>
        /// Replaces the pair with an encodable one whose mute-to-speed ratio, using PlaySpeed's
        /// numeric values, is closest to the original. It tries the mute rounded down and rounded
        /// up to a multiple of 128 (300 gives 256 and 384), finds the best table speed for each,
        /// and keeps the better candidate, with ties going to the rounded-down one.
        /// </summary>
        protected void GetOTPFitMute(ref int muteLength,ref PlaySpeed playSpeed)
        {
            var scale = (float)muteLength / (float)playSpeed;
            // Integer division rounds down, so any mute under 128 becomes 0 in this candidate.
            var otpMute = muteLength / MIN_MUTE_LENGTH * MIN_MUTE_LENGTH;
            var otpPlaySpeed = playSpeed;
            var lastDiff = 999999f;
            // The strict < keeps the first speed found when two give equal error, so ties follow
            // the Dictionary's enumeration order.
            foreach (var kvp in PlaySpeedTable)
            {
                var otpScale = (float)otpMute / (float)kvp.Key;
                if (Math.Abs(scale - otpScale) < lastDiff)
                {
                    lastDiff = Math.Abs(scale - otpScale);
                    otpPlaySpeed = kvp.Key;
                }
            }
            var mute_2 = (int)(Math.Ceiling((double)(muteLength / (float)MIN_MUTE_LENGTH)) * MIN_MUTE_LENGTH);
            var playSpeed2 = playSpeed;
            var lastDiff_2 = 999999f;
            foreach (var kvp in PlaySpeedTable)
            {
                var otpScale = (float)mute_2 /(float) kvp.Key;
                if (Math.Abs(scale - otpScale) < lastDiff_2)
                {
                    lastDiff_2 = Math.Abs(scale - otpScale);
                    playSpeed2 = kvp.Key;
                }
            }
            if (lastDiff <= lastDiff_2)
            {
                muteLength = otpMute;
                playSpeed = otpPlaySpeed;
            }
            else
            {
                muteLength = mute_2;
                playSpeed = playSpeed2;
            }
        }
        /// <summary>
        /// Writes a 4-byte entry and moves address past it: the low nibble doubled, then value
        /// &gt;&gt; 4 cut to a byte, then two bytes of 31. For example, 0x35 gives 10, 3, 31, 31.
        /// </summary>
        protected virtual void SetScaleCode(byte[] data,ref int address, int value)
        {
            data[address++] = (byte)((value & 0x0F) * 2);
            data[address++] = (byte)(value >> 4);
            data[address++] = 31;
            data[address++] = 31;
        }
        /// <summary>
        /// Uses the first table of the given type that contains index. If no table contains it,
        /// returns ADDRESS_STEP_AND_VOICE_ROM, the start of the step area.
        /// </summary>
        protected int GetStartTableAddress(Option_Sentence sentence,StepTableType table,int index)
        {
            foreach (var kvp in sentence.Items.Where(kvp=>kvp.Key==table && kvp.Value.ContainsSentenceIndex(index)))
            {
                return (int)kvp.Value.SentenceCollection[index][0].Address;
            }
            return ADDRESS_STEP_AND_VOICE_ROM;
        }

        /// <summary>
        /// Returns false for every table type unless a derived generator overrides it.
        /// </summary>
        protected virtual bool IsOneWire(QSpeechProject project,StepTableType stepTableType)
        {
            return false;
        }
    }
}
