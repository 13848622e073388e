/*
 * Turns a Q-Speech project into one ROM image. Build encodes each voice section that has a path
 * and validates the project. It then fills a 9216-byte header with step records, start tables,
 * section tables, scale rows and option bytes, and returns that header followed by the voice data.
 * The generator steps share state through the project: GenerateVoiceData sets each section's
 * Address; GenerateStep reads it, sets each step's Address and may lower Mute.Value;
 * GenerateStartTable and GenerateSectionInformation read those later, so the call order in Build
 * matters. GenerateBinFile wraps the finished header and OTP bytes with metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio.Encode.Util;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// Builder whose header layout is fixed by the address constants below, with each header region
    /// written by one Generate method; Build must run those methods after GenerateVoiceData.
    /// </summary>
    internal class NY3LAEVGenerater : AbstractNY3BGenerater
    {
        /// <summary>
        /// Byte offsets in the header: step records from 0 up to 2048; one-byte start entries at
        /// 2048 for QIO pin 7 and at 2061–2063 for IO pin 3, IO pin 4 and POP; per-step section
        /// indexes at 2304; 16-byte section records at 2560; two 64-byte length tables at 3072 and
        /// 3136; scale rows ending at the option block at 8448; and voice data from 9216, which is
        /// also the header length.
        /// </summary>
        private const int ADDRESS_STEP_TABLE = 0;
        private const int ADDRESS_START_TABLE_OKY = 2048;
        private const int ADDRESS_START_TABLE_IO3 = 2061;
        private const int ADDRESS_START_TABLE_IO4 = 2062;
        private const int ADDRESS_START_TABLE_POP = 2063;
        private const int ADDRESS_SECTION_TABLE = 2304;
        private const int ADDRESS_SECTION_INFORMATION = 2560;
        private const int ADDRESS_SECTION_TEST_JUMP_ROM = 3072;
        private const int ADDRESS_SECTION_JUMP_ROM = 3136;
        private const int ADDRESS_SCALE = 8432;
        private const int ADDRESS_OPTION = 8448;
        private const int ADDRESS_VOICE_ROM = 9216;
        /// <summary>
        /// Size of one step record as GenerateStep writes it; start-table entries are step offsets
        /// divided by this.
        /// </summary>
        private const int LENGTH_STEP = 8;
        private const int MAX_VOICE_SIZE = 65520;

        /// <summary>
        /// Indexed by the option play speed to give option byte 14; SampleRateTable_EV supplies
        /// byte 22 the same way.
        /// </summary>
        protected PlaySpeedTable_NY3LA SampleRateTable { get; }
        protected PlaySpeedTable_EV_NY3LA SampleRateTable_EV { get; }

        internal NY3LAEVGenerater()
        {
            this.SampleRateTable = new PlaySpeedTable_NY3LA();
            this.SampleRateTable_EV = new PlaySpeedTable_EV_NY3LA();
        }

        public override byte[] Build(QSpeechProject project)
        {
            // Runs before the section loop and before GetScale and GenerateOption, which read
            // project.SCALE_CODE_TYPE.
            EncodeFactory.SetScaleCodeType(project);

            //Sections壓縮
            foreach (var section in project.VoiceSection.Items.Where(section => section.Path.Value != string.Empty))
            {
                // Each section with a non-empty path is flagged Ignore and passed to the rule
                // registered for VoiceSectionPath value changes, with its path as both Value and
                // ExValue; if that rule is not an AbstractSectionRule<string>, no rule runs for
                // the section.
                section.Ignore = true;
                if (project.RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath] is AbstractSectionRule<string> rule)
                {
                    rule.Value = section.Path.Value;
                    rule.ExValue = section.Path.Value;
                    rule.Option = section.Path;
                    rule.Section = section;
                    rule.Excuse();
                }
                // Wait is called before CalculateVoiceRomSize, so the size is taken after the
                // section's pending work.
                section.Wait();

                project.CalculateVoiceRomSize(section);
            }

            // Totals are computed only after every section has been sized; validation then runs
            // before any header byte is written.
            project.CaculateTotalRomSize();
            //檢查*.qsp
            this.CheckProjectForBuild(project);

            //產生VoiceData
            var voiceData = GenerateVoiceData(project);
            //產生主資料區
            byte[] evData = new byte[ADDRESS_VOICE_ROM];
            ByteArrayMethod.Clear(evData, 0, evData.Length);

            //產生Step資訊
            GenerateStep(evData, project);
            //產生起始列表
            GenerateStartTable(evData, project);
            //產生StepSection資訊
            GenerateStepSection(evData, project);
            //產生Sentence內部資訊
            GenerateSectionInformation(evData, project);
            //產生演奏Rom資料
            GenerateSection_TestJumpRom(evData, project);
            //產生播放Rom資料
            GenerateSection_JumpRom(evData, project);
            //產生Scale
            GenerateScale(project, evData);
            //設定Option
            GenerateOption(evData, project);

            // The result is the 9216-byte header followed by the voice area, so the section
            // addresses set in GenerateVoiceData (9216 plus an offset) are positions in this
            // array.
            var result = new List<byte>();
            result.AddRange(evData);
            result.AddRange(voiceData);

            return result.ToArray();
        }
        /// <summary>
        /// Packages header bytes and OTP bytes that were already built, adding chip, client and
        /// tool-version metadata, per-section details, steps and trigger ranges; it does not
        /// rebuild evData.
        /// </summary>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] evData, byte[] otpData)
        {
            var nybin = new NY3LABinFile(new BinFileInfo($"{project.Chip.Value}",
                                                         string.Empty,
                                                         Quaneno.Core.ChipSeries.NY3,
                                                         project.Info.Client.Value),
                                         new AssemblyProductAttribute("Q-Speech"),
                                         BinFileFactory.QuanenoProductVersion);

            NY3LABinFile result = nybin;
            result.QSpeechBinFileInfo.RecommendedIC = string.Empty;
            result.QSpeechBinFileInfo.UsedRom = project.Chip.RomUsed;
            result.QSpeechBinFileInfo.SupportReadCodeChecksum = true;

            var riffToolInfo = new QuanenoRiffToolInfo();
            var version = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major,
                                             BinFileFactory.QuanenoProductVersion.Minor,
                                             BinFileFactory.QuanenoProductVersion.Build,
                                             BinFileFactory.QuanenoProductVersion.Revision);
            // The tool chunk records the product name with the full version taken from the shared
            // QuanenoProductVersion.
            riffToolInfo.Tools.Add($"Q-Speech {version.FullVersion}");
            result.ExternChunk.Add(riffToolInfo);
            //產生VoiceSection相關資訊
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
                    JumpRomSize = section.EncodeData_EV.Length + section.Mute.Value / 2,
                    MuteLength = section.Mute.Value,
                    TestJumpRomSize = section.EncodeData_EV.Length,
                    SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment, //20210205-015: 修正 Speed > 需求Rom時，計算錯誤的問題
                    RomSize = section.RomSize_EV,
                    BaseMute = (byte)section.BaseMute
                });
            }
            // Mute sections are listed only when their mute length is positive.
            foreach (var section in project.MuteSection.Items.Where(section => section.Mute.Value > 0))
            {
                result.MuteSections.Add(new MuteSection()
                {
                    MuteLength = section.Mute.Value,
                    PlaySpeed = (int)section.PlaySpeed.Value
                });
            }

            //Sentence
            if (project.Sentences[StepTableType.MAIN].Enabled)
            {
                // Steps are copied only when the main table is enabled; GetStep converts each one.
                foreach (var step in project.Sentences[StepTableType.MAIN])
                {
                    result.Sentences[StepTableType.MAIN].Add(GetStep(step));
                }
            }

            var pin7 = project.Pins[PinType.QIO_PIN7] as NY3Pin;
            // Each range is -1 when the pin is not an NY3Pin or its range is disabled, and
            // otherwise the configured sentence value; POP follows the same -1 convention.
            result.Range[StepTableType.MAIN] = pin7 != null && pin7.Range.Enabled ? pin7.Range.Value : -1;
            var pin3 = project.Pins[PinType.IO_PIN3] as NY3Pin;
            result.Pin_Sentence[PinType.IO_PIN3].Range = pin3 != null && pin3.Range.Enabled ? pin3.Range.Value : -1;
            var pin4 = project.Pins[PinType.IO_PIN4] as NY3Pin;
            result.Pin_Sentence[PinType.IO_PIN4].Range = pin4 != null && pin4.Range.Enabled ? pin4.Range.Value : -1;
            result.POP_Sentence.Range = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.Value : -1;

            result.EvData = evData;
            result.OtpData = otpData;

            return result;
        }

        /// <summary>
        /// Throws an Exception carrying a message code at the first rule that fails; Build calls it
        /// after sizing and before layout.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            base.CheckProjectForBuild(project);

            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            //首先Step和對應子數不能超過最大值
            if (project.Sentences[StepTableType.MAIN].SentenceCount > project.Sentences[StepTableType.MAIN].MaxSentenceCount)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, $"{project.Sentences[StepTableType.MAIN].MaxSentenceCount}"));
            }
            if (project.Sentences[StepTableType.MAIN].SentenceCollection.Any(sentence => sentence.Count > project.Sentences[StepTableType.MAIN].MaxStepCount))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, $"{project.Sentences[StepTableType.MAIN].MaxStepCount}"));
            }

            //QIO Pin7用於OKY觸發，若有設定則Range，[0 ~ SentenceCount)
            if (!CheckForSetneceRange(pins[PinType.QIO_PIN7].Range))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[PinType.QIO_PIN7].Text, pins[PinType.QIO_PIN7].InputOption.TriggerFunction.List[pins[PinType.QIO_PIN7].InputOption.TriggerFunction.Value].Text, string.Empty));
            }

            //IO Pin(3,4)與POP 若有設定則需檢查，[0 ~ SentenceCount)
            foreach (var type in new PinType[] { PinType.IO_PIN3, PinType.IO_PIN4 })
            {
                if (!CheckForSetneceRange(pins[type].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[type].Text, string.Empty));
                }
            }
            if (!CheckForSetneceRange(project.Sentences.POPSentence))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", string.Empty));
            }

            //Sentence個數與觸發個數應一致
            var pinSentence = new List<int>();
            if (pins[PinType.QIO_PIN7].Range.Enabled)
            {
                for (int i = 0; i <= pins[PinType.QIO_PIN7].Range.Value; i++)
                {
                    pinSentence.Add(i);
                }
            }
            if (pins[PinType.IO_PIN3].Range.Enabled && !pinSentence.Contains(pins[PinType.IO_PIN3].Range.Value))
            {
                pinSentence.Add(pins[PinType.IO_PIN3].Range.Value);
            }
            if (pins[PinType.IO_PIN4].Range.Enabled && !pinSentence.Contains(pins[PinType.IO_PIN4].Range.Value))
            {
                pinSentence.Add(pins[PinType.IO_PIN4].Range.Value);
            }
            if (project.Sentences.POPSentence.Enabled && !pinSentence.Contains(project.Sentences.POPSentence.Value))
            {
                pinSentence.Add(project.Sentences.POPSentence.Value);
            }
            if (pinSentence.Count != project.Sentences.Items[StepTableType.MAIN].SentenceCollection.Count)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0018));
            }

            //POP Interrupt OFF => 編碼模式不能是全為Trigger
            if (option.POPInterrupt.Value == SwitchType.OFF && pins[PinType.QIO_PIN7].IO.Value == PinIoModeType.Trigger && pins[PinType.IO_PIN3].IO.Value == PinIoModeType.Trigger && pins[PinType.IO_PIN4].IO.Value == PinIoModeType.Trigger)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0019));
            }
        }

        /// <summary>
        /// Maps a project step to a bin-file step. The sentence number becomes 1-based (SentenceNO
        /// 0 gives 1), SectionType is set to 0 for every step, and each of the five output pins
        /// gets the description text of its signal.
        /// </summary>
        private static NY3LAStep GetStep(NY3Step step)
        {
            var result = new NY3LAStep();
            result.Sentence = step.SentenceNO + 1;
            result.SectionType = 0;
            result.SectionIndex = step.Section.Value.Index;
            result.PlaySpeed = (int)step.PlaySpeed.Value;
            result.IsEnd = step.IsEndStep;
            result.OutputSignal[PinType.QIO_PIN7] = step.OutputSignal[PinType.QIO_PIN7].Value.GetDescription();
            result.OutputSignal[PinType.QIO_PIN8] = step.OutputSignal[PinType.QIO_PIN8].Value.GetDescription();
            result.OutputSignal[PinType.QIO_PIN9] = step.OutputSignal[PinType.QIO_PIN9].Value.GetDescription();
            result.OutputSignal[PinType.IO_PIN3] = step.OutputSignal[PinType.IO_PIN3].Value.GetDescription();
            result.OutputSignal[PinType.IO_PIN4] = step.OutputSignal[PinType.IO_PIN4].Value.GetDescription();

            return result;
        }
        /// <summary>
        /// Reads the scale table for the project's scale code type and returns each row as its own
        /// array with the first and last bytes swapped, so {a,b,c,d} becomes {d,b,c,a}; a one-byte
        /// row is unchanged.
        /// </summary>
        private List<byte[]> GetScale(QSpeechProject project)
        {
            var List = new List<byte[]>();
            var Scale = VoiceEncodeManager.GetScale<Dictionary<OptionType, byte[,]>>(Quaneno.Core.ChipSeries.NY_Tool_3_E);
            for (int i = 0; i < Scale[EncodeFactory.ConvertToOptionType(project.SCALE_CODE_TYPE)].GetLength(0); i++)
            {
                byte[] d = new byte[Scale[EncodeFactory.ConvertToOptionType(project.SCALE_CODE_TYPE)].GetLength(1)];
                for (int j = 0; j < d.Length; j++)
                    d[j] = Scale[EncodeFactory.ConvertToOptionType(project.SCALE_CODE_TYPE)][i, j];

                byte temp = d[0];
                d[0] = d[d.Length - 1];
                d[d.Length - 1] = temp;
                List.Add(d);
            }
            return List;
        }
        /// <summary>
        /// Lays out the voice area. Each section with a path gets Address = 9216 plus the current
        /// length, and its EV bytes are appended.
        /// </summary>
        private byte[] GenerateVoiceData(QSpeechProject project)
        {
            //輸出Voice
            var alignmentLength = project.Chip.VoiceLengthAligment / 2;
            var allVoice = new List<byte>();
            foreach (var section in project.VoiceSection.Items.Where(section => section.Path.Value != string.Empty))
            {
                section.Address = ADDRESS_VOICE_ROM + allVoice.Count;
                allVoice.AddRange(section.EncodeData_EV);
                // Pads with 0xFF to a multiple of half the chip alignment: with alignment 512, a
                // 1000-byte section is padded to 1024, so the next section's address is 10240.
                while (allVoice.Count % alignmentLength > 0)
                {
                    allVoice.Add(0xFF);
                }
            }
            // The whole area is then padded with 0xFF up to half the chip ROM size; an area
            // already that long is left as it is.
            while (allVoice.Count < project.Chip.RomSize / 2)
                allVoice.Add(0xFF);
            return allVoice.ToArray();
        }

        /// <summary>
        /// Writes one 8-byte record per step of every main sentence, in order, and sets each step's
        /// Address to its byte offset; filler records then cover the rest of the space up to 2048.
        /// </summary>
        private void GenerateStep(byte[] data, QSpeechProject project)
        {
            int offset = 0;

            foreach (var step in project.Sentences.Items[StepTableType.MAIN].SentenceCollection.SelectMany(sentence => sentence))
            {
                step.Address = offset;
                // The section address is doubled and split: bits 7–14 go to byte 0, bit 15 to the
                // low bit of byte 1, and bit 16 to the low bit of byte 3. For example, address
                // 9216 doubles to 18432, giving byte 0 = 0x90 and both low bits 0.
                data[offset++] = (byte)((step.Section.Value.Address * 2 >> 7) & 0xFF);
                // Bytes 1–2 hold the EV length with its lowest bit replaced by an address bit; the
                // byte cast keeps the low 8 bits, so length 1000 (0x3E8) gives 0xE8 and 0x03.
                data[offset++] = (byte)((step.Section.Value.EncodeData_EV.Length & ~0x1) + ((step.Section.Value.Address * 2 >> 15) & 0x1));
                data[offset++] = (byte)((step.Section.Value.EncodeData_EV.Length >> 8) & 0xFF);

                // The field is half the mute length for Mute sections, and half the mute length
                // plus the EV length for other sections.
                var mute = step.Section.Value.SectionType == SectionType.Mute ? step.Section.Value.Mute.Value / 2 : step.Section.Value.Mute.Value / 2 + step.Section.Value.EncodeData_EV.Length;
                // A value above 65535 is clamped to 65535, and the section's Mute.Value is
                // rewritten to fit, rounded down to a multiple of 4. For example, EV length 60000
                // and mute 20000 give 70000, so Mute.Value becomes 11068 ((65535−60000)·2 = 11070,
                // rounded down). GenerateSection_JumpRom later computes 65534 for that section,
                // and GenerateSectionInformation stores 11068.
                if (mute > 65535)
                {
                    mute = 65535;
                    var m = (mute - step.Section.Value.EncodeData_EV.Length) * 2;
                    m = m - m % 4;
                    step.Section.Value.Mute.Value = m;
                    mute -= (m % 4) / 2;
                }

                data[offset++] = (byte)((mute & ~0x1) + ((step.Section.Value.Address * 2 >> 16) & 0x1));
                data[offset++] = (byte)((mute >> 8) & 0xFF);

                // Byte 5: bit 0 is set for IsEndStep, and bits 1–2 hold GetSectionTypeValue.
                data[offset++] = (byte)((step.IsEndStep ? 0x01 : 0x00) + (GetSectionTypeValue(step.Section.Value) << 1) + (((step.Section.Value.Address * 2) & 0x40) << 3));

                // Byte 6 packs QIO bits: pin 8 in bit 0, pin 9 in bit 1 and pin 7 in bit 2. Byte 7
                // packs IO bits for pins 8, 9, 3, 4 and 7 in bits 0–4.
                int outputQio = GetStepOutput_QIO(step.OutputSignal[PinType.QIO_PIN8].Value);
                outputQio += GetStepOutput_QIO(step.OutputSignal[PinType.QIO_PIN9].Value) << 1;
                outputQio += GetStepOutput_QIO(step.OutputSignal[PinType.QIO_PIN7].Value) << 2;
                data[offset++] = (byte)(outputQio);

                int outputIO = GetStepOutput_IO(step.OutputSignal[PinType.QIO_PIN8].Value);
                outputIO += GetStepOutput_IO(step.OutputSignal[PinType.QIO_PIN9].Value) << 1;
                outputIO += GetStepOutput_IO(step.OutputSignal[PinType.IO_PIN3].Value) << 2;
                outputIO += GetStepOutput_IO(step.OutputSignal[PinType.IO_PIN4].Value) << 3;
                outputIO += GetStepOutput_IO(step.OutputSignal[PinType.QIO_PIN7].Value) << 4;
                data[offset++] = (byte)(outputIO);
            }

            // Filler records keep the offset a multiple of 8, so when at most 256 steps were
            // written, filling stops exactly at 2048. Each filler has 0xF7 in byte 5, whose bit 0
            // is set, and 0xFF in both output bytes.
            while (offset < ADDRESS_START_TABLE_OKY)
            {
                data[offset++] = 0x00;
                data[offset++] = 0x00;
                data[offset++] = 0x00;
                data[offset++] = 0x00;
                data[offset++] = 0x00;
                data[offset++] = 0xF7;
                data[offset++] = 0xFF;
                data[offset++] = 0xFF;
            }
        }
        /// <summary>
        /// Each start entry is a sentence's first-step offset divided by 8, which is its step
        /// index: a first step at offset 40 gives 5.
        /// </summary>
        private void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            if (pins[PinType.QIO_PIN7].Range.Enabled)
            {
                var offset = ADDRESS_START_TABLE_OKY;
                // QIO pin 7 gets entries for sentences 0 through its range value, limited to the
                // sentence count; range 12 gives 13 entries at 2048–2060, ending just before the
                // IO pin 3 slot at 2061.
                var max = pins[PinType.QIO_PIN7].Range.Value + 1;
                max = max > project.Sentences.Items[StepTableType.MAIN].SentenceCollection.Count ? project.Sentences.Items[StepTableType.MAIN].SentenceCollection.Count : max;
                for (int i = 0; i < max; i++)
                {
                    var sentence = project.Sentences.Items[StepTableType.MAIN].SentenceCollection[i];
                    data[offset++] = (byte)(sentence[0].Address >> 3 & 0xFF);
                }
            }
            if (pins[PinType.IO_PIN3].Range.Enabled)
            {
                int sentenceIndex = pins[PinType.IO_PIN3].Range.Value;
                // IO pins 3 and 4 and POP each write one entry, and only when the index names an
                // existing sentence; otherwise the slot keeps its earlier value.
                if (project.Sentences.Items[StepTableType.MAIN].ContainsSentenceIndex(sentenceIndex))
                {
                    int address = (int)project.Sentences.Items[StepTableType.MAIN].SentenceCollection[sentenceIndex][0].Address;
                    data[ADDRESS_START_TABLE_IO3] = (byte)(address >> 3 & 0xFF);
                }
            }
            if (pins[PinType.IO_PIN4].Range.Enabled)
            {
                int sentenceIndex = pins[PinType.IO_PIN4].Range.Value;
                if (project.Sentences.Items[StepTableType.MAIN].ContainsSentenceIndex(sentenceIndex))
                {
                    int address = (int)project.Sentences.Items[StepTableType.MAIN].SentenceCollection[sentenceIndex][0].Address;
                    data[ADDRESS_START_TABLE_IO4] = (byte)(address >> 3 & 0xFF);
                }
            }
            if (project.Sentences.POPSentence.Enabled)
            {
                int sentenceIndex = project.Sentences.POPSentence.Value;
                if (project.Sentences.Items[StepTableType.MAIN].ContainsSentenceIndex(sentenceIndex))
                {
                    int address = (int)project.Sentences.Items[StepTableType.MAIN].SentenceCollection[sentenceIndex][0].Address;
                    data[ADDRESS_START_TABLE_POP] = (byte)(address >> 3 & 0xFF);
                }
            }
        }

        /// <summary>
        /// Writes the low byte of each step's section index, one byte per step, from 2304, in the
        /// order the main table enumerates its steps.
        /// </summary>
        private void GenerateStepSection(byte[] data, QSpeechProject project)
        {
            var offset = ADDRESS_SECTION_TABLE;

            foreach (var step in project.Sentences.Items[StepTableType.MAIN])
            {
                data[offset++] = (byte)(step.Section.Value.Index & 0xFF);
            }
        }
        /// <summary>
        /// Clears 64 bytes at 3072, which is room for 32 two-byte entries, then writes each voice
        /// section's EV length little-endian in section order; 1000 gives 0xE8, 0x03.
        /// </summary>
        private void GenerateSection_TestJumpRom(byte[] data, QSpeechProject project)
        {
            var offset = ADDRESS_SECTION_TEST_JUMP_ROM;

            ByteArrayMethod.Clear(data, offset, 64, 0);

            foreach (var section in project.VoiceSection.Items)
            {
                data[offset++] = (byte)(section.EncodeData_EV.Length & 0xFF);
                data[offset++] = (byte)((section.EncodeData_EV.Length >> 8) & 0xFF);
            }
        }
        /// <summary>
        /// Clears the next 64 bytes at 3136 and writes, for each section, the same value as step
        /// bytes 3–4 (half the mute, plus the EV length unless it is a Mute section), little-endian
        /// and limited to 65535.
        /// </summary>
        private void GenerateSection_JumpRom(byte[] data, QSpeechProject project)
        {
            var offset = ADDRESS_SECTION_JUMP_ROM;

            ByteArrayMethod.Clear(data, offset, 64, 0);

            foreach (var mute in project.VoiceSection.Items.Select(section => section.SectionType == SectionType.Mute ? section.Mute.Value / 2 : section.Mute.Value / 2 + section.EncodeData_EV.Length)
                                                           .Select(mute => mute >= 65536 ? 65535 : mute))
            {
                data[offset++] = (byte)(mute & 0xFF);
                data[offset++] = (byte)((mute >> 8) & 0xFF);
            }
        }
        /// <summary>
        /// Clears 512 bytes from 2560 to 3072, which is 16 bytes for each of up to 32 sections.
        /// Each record holds RomSize and then Mute.Value as three bytes low to high, each followed
        /// by a count of alignment units rounded up, with 0xFF after every data byte.
        /// </summary>
        private void GenerateSectionInformation(byte[] data, QSpeechProject project)
        {
            var offset = ADDRESS_SECTION_INFORMATION;
            ByteArrayMethod.Clear(data, offset, 16 * 32, 0);
            foreach (var section in project.VoiceSection.Items)
            {
                data[offset++] = (byte)((section.RomSize) & 0xFF);
                data[offset++] = (byte)0xFF;
                data[offset++] = (byte)((section.RomSize >> 8) & 0xFF);
                data[offset++] = (byte)0xFF;
                data[offset++] = (byte)((section.RomSize >> 16) & 0xFF);
                data[offset++] = (byte)0xFF;
                // For example, RomSize 5000 with alignment 512 gives 9.77, which is stored as 10.
                data[offset++] = (byte)Math.Ceiling((float)section.RomSize / (float)project.Chip.VoiceLengthAligment);
                data[offset++] = (byte)0xFF;

                // Mute.Value here may already have been lowered by GenerateStep.
                data[offset++] = (byte)((section.Mute.Value) & 0xFF);
                data[offset++] = (byte)0xFF;
                data[offset++] = (byte)((section.Mute.Value >> 8) & 0xFF);
                data[offset++] = (byte)0xFF;
                data[offset++] = (byte)((section.Mute.Value >> 16) & 0xFF);
                data[offset++] = (byte)0xFF;
                data[offset++] = (byte)Math.Ceiling((float)section.Mute.Value / (float)project.Chip.VoiceLengthAligment);
                data[offset++] = (byte)0xFF;
            }
        }
        /// <summary>
        /// Places scale row i at 8432 − 16·i, so row 0 sits just below the option block at 8448 and
        /// later rows go downward.
        /// </summary>
        private void GenerateScale(QSpeechProject project, byte[] data)
        {
            var scale = GetScale(project);
            for (int i = 0; i < scale.Count; i++)
            {
                var offset = ADDRESS_SCALE - 16 * i;
                for (int j = 0; j < scale[i].Length; j++)
                {
                    data[offset + j] = scale[i][j];
                }
            }
        }
        /// <summary>
        /// Fills the option block at 8448, bytes 0–22; most flags are stored as 1 when the setting
        /// is OFF. It throws before writing anything if any pin entry has a null value.
        /// </summary>
        private void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            if (pins.Any(pin => pin.Value is null)) { throw new Exception(string.Empty); }

            #region 產生Pin1~3資訊
            // Bytes 0–2 cover pins QIO7, IO3 and IO4: bit 0 is Level IO mode and bits 1–2 are the
            // input type; QIO7 and IO4 also set bit 3 when noise trigger is OFF.
            data[ADDRESS_OPTION + 0] = (byte)(((pins[PinType.QIO_PIN7].IO.Value == PinIoModeType.Level) ? 1 : 0) + (GetInputTypeValue(pins[PinType.QIO_PIN7].InputOption.InputType.Value) << 1) + (((pins[PinType.QIO_PIN7].NoiseTrigger.Value == SwitchType.OFF) ? 1 : 0) << 3));

            data[ADDRESS_OPTION + 1] = (byte)(((pins[PinType.IO_PIN3].IO.Value == PinIoModeType.Level) ? 1 : 0) + (GetInputTypeValue(pins[PinType.IO_PIN3].InputOption.InputType.Value) << 1));

            data[ADDRESS_OPTION + 2] = (byte)(((pins[PinType.IO_PIN4].IO.Value == PinIoModeType.Level) ? 1 : 0) + (GetInputTypeValue(pins[PinType.IO_PIN4].InputOption.InputType.Value) << 1) + (((pins[PinType.IO_PIN4].NoiseTrigger.Value == SwitchType.OFF) ? 1 : 0) << 3));

            data[ADDRESS_OPTION + 3] = (byte)GetTriggerModeValue(pins[PinType.QIO_PIN7].InputOption);
            data[ADDRESS_OPTION + 4] = (byte)GetTriggerModeValue(pins[PinType.IO_PIN3].InputOption);
            data[ADDRESS_OPTION + 5] = (byte)GetTriggerModeValue(pins[PinType.IO_PIN4].InputOption);


            // Bytes 6–8 pack two-bit output currents, two per byte (shifts 0 and 2); byte 8 also
            // holds Level output flags for QIO8, QIO9 and IO3 in bits 2–4.
            data[ADDRESS_OPTION + 6] = (byte)(GetOutputCurrent(pins[PinType.QIO_PIN7].OutputOption.OutputCurrent.Value));
            data[ADDRESS_OPTION + 6] += (byte)(GetOutputCurrent(pins[PinType.QIO_PIN8].OutputOption.OutputCurrent.Value) << 2);

            data[ADDRESS_OPTION + 7] = (byte)(GetOutputCurrent(pins[PinType.QIO_PIN9].OutputOption.OutputCurrent.Value));
            data[ADDRESS_OPTION + 7] += (byte)(GetOutputCurrent(pins[PinType.IO_PIN3].OutputOption.OutputCurrent.Value) << 2);

            data[ADDRESS_OPTION + 8] = (byte)(GetOutputCurrent(pins[PinType.IO_PIN4].OutputOption.OutputCurrent.Value));
            data[ADDRESS_OPTION + 8] += (byte)(((pins[PinType.QIO_PIN8].OutputOption.OutputType.Value == PinOutputType.Level) ? 1 : 0) << 2);
            data[ADDRESS_OPTION + 8] += (byte)(((pins[PinType.QIO_PIN9].OutputOption.OutputType.Value == PinOutputType.Level) ? 1 : 0) << 3);
            data[ADDRESS_OPTION + 8] += (byte)(((pins[PinType.IO_PIN3].OutputOption.OutputType.Value == PinOutputType.Level) ? 1 : 0) << 4);

            data[ADDRESS_OPTION + 9] = (byte)GetOutputType(pins[PinType.QIO_PIN7].OutputOption.OutputType.Value);
            data[ADDRESS_OPTION + 10] = (byte)GetOutputType(pins[PinType.QIO_PIN8].OutputOption.OutputType.Value);
            data[ADDRESS_OPTION + 11] = (byte)GetOutputType(pins[PinType.QIO_PIN9].OutputOption.OutputType.Value);
            data[ADDRESS_OPTION + 12] = (byte)GetOutputType(pins[PinType.IO_PIN3].OutputOption.OutputType.Value);
            data[ADDRESS_OPTION + 13] = (byte)GetOutputType(pins[PinType.IO_PIN4].OutputOption.OutputType.Value);

            data[ADDRESS_OPTION + 14] = this.SampleRateTable[option.PlaySpeed.Value];
            // Byte 15 is the QIO pin 7 range value, or 0 when that range is disabled.
            data[ADDRESS_OPTION + 15] = (byte)(pins[PinType.QIO_PIN7].Range.Enabled ? pins[PinType.QIO_PIN7].Range.Value : 0);
            #endregion
            #region PlayOption資訊
            data[ADDRESS_OPTION + 16] = (byte)GetScaleCodeTypeValue(project.SCALE_CODE_TYPE);

            // Byte 17 bits, in order: toggle OFF, QIO pin 7 flip trigger, QIO pin 7 reset OFF,
            // anti-noise OFF.
            data[ADDRESS_OPTION + 17] = (byte)(((option.ToggleOnOff.Value == SwitchType.OFF) ? 1 : 0) + (((pins[PinType.QIO_PIN7].InputOption.TriggerFunction.Value == PinTriggerFunciton.Flip) ? 1 : 0) << 1) + (((pins[PinType.QIO_PIN7].InputOption.Reset.Value == OKYResetSwitch.OFF) ? 1 : 0) << 2) + (((option.AntiNoise.Value == SwitchType.OFF) ? 1 : 0) << 3));

            // Bit 0 is set when PWM toggle is OFF; only then are bit 1 (key other than IO pin 4)
            // and bit 2 (no debounce) added.
            data[ADDRESS_OPTION + 18] = (byte)((option.PWMToggle.Value == SwitchType.OFF) ? 1 : 0);
            if (option.PWMToggle.Value == SwitchType.OFF)
            {
                data[ADDRESS_OPTION + 18] += (byte)(((option.PWMToggle.Key.Value == PinType.IO_PIN4) ? 0 : 1) << 1);
                data[ADDRESS_OPTION + 18] += (byte)(((option.PWMToggle.Debounce.Value == DebounceType.None) ? 1 : 0) << 2);
            }
            // Bit 3 is set when power-on play and power-on loop are both OFF and all three input
            // pins use Trigger mode.
            if (option.PowerOnPlay.Value == SwitchType.OFF && option.PowerOnLoop.Value == SwitchType.OFF && pins[PinType.QIO_PIN7].IO.Value == PinIoModeType.Trigger && pins[PinType.IO_PIN3].IO.Value == PinIoModeType.Trigger && pins[PinType.IO_PIN4].IO.Value == PinIoModeType.Trigger)
            {
                data[ADDRESS_OPTION + 18] += (byte)0x08;
            }

            data[ADDRESS_OPTION + 19] = (byte)((option.PowerOnPlay.Value == SwitchType.OFF) ? 1 : 0);
            data[ADDRESS_OPTION + 19] += (byte)(((option.PowerOnLoop.Value == SwitchType.OFF) ? 1 : 0) << 1);
            // Bit 2 is cleared only when loop and power-on loop are both OFF.
            data[ADDRESS_OPTION + 19] += (byte)(((option.LoopOnOff.Value == SwitchType.OFF && option.PowerOnLoop.Value == SwitchType.OFF) ? 0 : 1) << 2);
            data[ADDRESS_OPTION + 19] += (byte)(((option.POPInterrupt.Value == SwitchType.OFF) ? 1 : 0) << 3);

            data[ADDRESS_OPTION + 20] = (byte)((option.EdgeLoop.Value == SwitchType.OFF) ? 1 : 0);
            data[ADDRESS_OPTION + 20] += (byte)(((option.LoopEnd.Value == SwitchType.OFF) ? 1 : 0) << 1);
            data[ADDRESS_OPTION + 20] += (byte)(((option.LoopOnOff.Value == SwitchType.OFF) ? 1 : 0) << 2);
            data[ADDRESS_OPTION + 20] += (byte)(((option.VDD.Value == VoltageType.V69) ? 1 : 0) << 3);

            // Byte 21 defaults to 1 and is replaced by the play-end-reset flag only when PWM
            // toggle is OFF.
            data[ADDRESS_OPTION + 21] = (byte)0x01;
            if (option.PWMToggle.Value == SwitchType.OFF)
            {
                data[ADDRESS_OPTION + 21] = (byte)((option.PWMToggle.PlayEndReset.Value == SwitchType2.OFF) ? 1 : 0);
            }

            //EV
            data[ADDRESS_OPTION + 22] = this.SampleRateTable_EV[option.PlaySpeed.Value];
            #endregion
        }

        /// <summary>
        /// Code for option byte 16: Option1 gives 0x0, Option2 0x4, Option3 0x1, Option4_2 0x7, and
        /// any other type 0xF.
        /// </summary>
        private int GetScaleCodeTypeValue(ScaleCodeType type)
        {
            if (type == ScaleCodeType.Option1)
            {
                return 0x0;
            }
            else if (type == ScaleCodeType.Option2)
            {
                return 0x4;
            }
            else if (type == ScaleCodeType.Option3)
            {
                return 0x1;
            }
            else if (type == ScaleCodeType.Option4_2)
            {
                return 0x7;
            }
            return 0xF;
        }
        /// <summary>
        /// Builds a 4-bit code: bit 0 is clear only for Level, bit 2 is set for PushPull or NoPull,
        /// and bit 3 for every type except NoPull. So Level gives 0x8, PushPull 0xD, NoPull 0x5 and
        /// any other type 0x9.
        /// </summary>
        private int GetOutputType(PinOutputType output)
        {
            int value = 0x01;

            if (output == PinOutputType.Level) value = 0x00;
            if (output == PinOutputType.PushPull || output == PinOutputType.NoPull) value += 0x04;

            if (output == PinOutputType.NoPull) value = value;
            else value += 0x08;

            return value;
        }
        /// <summary>
        /// Two-bit code stored in option bytes 6–8: C100 gives 3, C50 2, C80 1, and any other value
        /// 0.
        /// </summary>
        private int GetOutputCurrent(OutputCurrentType current)
        {
            if (current == OutputCurrentType.C100) { return 0x3; }
            else if (current == OutputCurrentType.C50) { return 0x2; }
            else if (current == OutputCurrentType.C80) { return 0x1; }
            else { return 0x0; }
        }
        /// <summary>
        /// Four-bit code for option bytes 3–5: bit 0 is EL mode set, bit 1 UH, bit 2 rising and bit
        /// 3 debounce present.
        /// </summary>
        private int GetTriggerModeValue(NY3PinInputOption option)
        {
            return ((option.TriggerMode.EL.Value == PinTriggerMode1.None) ? 0 : 1) + (((option.TriggerMode.UH.Value == PinTriggerMode2.NotUH) ? 0 : 1) << 1) + (((option.TriggerMode.RI.Value == PinTriggerMode3.NotRising) ? 0 : 1) << 2) + (((option.Debounce.Value == DebounceType.None) ? 0 : 1) << 3);
        }
        /// <summary>
        /// Two-bit code placed at bits 1–2 of option bytes 0–2: ELUH gives 3, ELRI 2, UHRI 1, and
        /// anything else 0.
        /// </summary>
        private int GetInputTypeValue(PinInputType input)
        {
            if (input == PinInputType.ELUH) { return 3; }
            else if (input == PinInputType.ELRI) { return 2; }
            else if (input == PinInputType.UHRI) { return 1; }
            else { return 0; }

        }
        /// <summary>
        /// SectionType; 0: VOCAL; 1: Mute; 2: EV
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private int GetSectionTypeValue(NY3Section section)
        {
            // Mute-type sections are checked first, so they give 2 even with a positive mute
            // length; other sections give 1 only when their mute length is positive. The result
            // goes into bits 1–2 of step byte 5.
            if (section.SectionType == SectionType.Mute)
            {
                return 0x02;
            }
            else if (section.Mute.Value > 0)
            {
                return 0x01;
            }
            return 0x00;
        }
        /// <summary>
        /// Per-pin bit for step byte 7: 1 for None, QIO4 or QIO5, and 0 otherwise.
        /// </summary>
        private byte GetStepOutput_IO(StepOutputSignalType signal)
        {
            if (signal == StepOutputSignalType.None || signal == StepOutputSignalType.QIO4 || signal == StepOutputSignalType.QIO5) { return 1; }
            return 0;
        }
        /// <summary>
        /// Per-pin bit for step byte 6: 0 for QIO1 through QIO5, and 1 for any other signal,
        /// including None.
        /// </summary>
        private int GetStepOutput_QIO(StepOutputSignalType signal)
        {
            if (signal == StepOutputSignalType.QIO1 || signal == StepOutputSignalType.QIO2 || signal == StepOutputSignalType.QIO3 || signal == StepOutputSignalType.QIO4 || signal == StepOutputSignalType.QIO5) { return 0; }
            return 1;
        }
    }
}
