/*
 * Builds a binary image for the NY3 chip series by overriding the stages of
 * AbstractNY3PBGenerater: an option block, two pages of sentence start tables, encoded step
 * records, scale code tables and the voice data. Build first derives two flags from the project,
 * SecondQIO and InsertVertualMute, and then hands off to base.Build. The option and scale writers
 * read SecondQIO, and the step writers read InsertVertualMute. Voice sections are placed after a
 * step area whose size GetStepSize computes from the same sentence tables that GenerateStep walks.
 * Step records hold their voice address, so that size calculation and the step encoding must
 * agree.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Quaneno.Bin.Core.Options;
using System.Collections.ObjectModel;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3MAOTPGenerater : AbstractNY3PBGenerater
    {
        /// <summary>
        /// Returns a fixed 8-byte record in which only two bytes vary. The third byte is 0x1F for
        /// an end step and 0x0F otherwise, and the sixth byte is 0x1F for a zero mute and 0x1E
        /// otherwise. The fifth byte is the PlaySpeedTable entry for PlaySpeed.F24000.
        /// </summary>
        protected override IEnumerable<byte> GenerateVirtualMuteSection(bool isEndStep = true, bool isZeroMute = false)
        {
            return new List<byte>() { (byte)0x1F, (byte)0x1F, (byte)(isEndStep ? 0x1F : 0x0F), (byte)0x1F, PlaySpeedTable[PlaySpeed.F24000], isZeroMute ? (byte)0x1F : (byte)0x1E, (byte)0x1F, 0x17 };
        }

        #region GenerateStep

        /// <summary>
        /// Builds a 4-bit mask in which a bit is set when its pin is not driving its QIO signal.
        /// I1, I2 and I3 each accept either a first-set or a second-set QIO value, so both sets
        /// share one bit. Example: I1=QIO1, I2=None, I3=QIO6, OKY1=QIO7 gives 2.
        /// </summary>
        private int GetStepOutput_QIO(NY3Step step)
        {
            var value = 0;
            if (step.OutputSignal[PinType.I1].Value != StepOutputSignalType.QIO1 && step.OutputSignal[PinType.I1].Value != StepOutputSignalType.QIO4)
                value += 1;
            if (step.OutputSignal[PinType.I2].Value != StepOutputSignalType.QIO2 && step.OutputSignal[PinType.I2].Value != StepOutputSignalType.QIO5)
                value += 2;
            if (step.OutputSignal[PinType.I3].Value != StepOutputSignalType.QIO3 && step.OutputSignal[PinType.I3].Value != StepOutputSignalType.QIO6)
                value += 4;
            if (step.OutputSignal[PinType.OKY1].Value != StepOutputSignalType.QIO7)
                value += 8;
            return value;
        }

        /// <summary>
        /// Builds a 5-bit mask in which a bit is set when the pin has no output signal or, for I1
        /// to I3, carries its second-set QIO value. Example: all five pins None gives 31, and
        /// I1=QIO4 with the others QIO1..QIO3/QIO7/non-None gives 1.
        /// </summary>
        private int GetStepOutput_IO(NY3Step step)
        {
            var value = 0;
            if (step.OutputSignal[PinType.I1].Value == StepOutputSignalType.None || step.OutputSignal[PinType.I1].Value == StepOutputSignalType.QIO4)
                value += 1;
            if (step.OutputSignal[PinType.I2].Value == StepOutputSignalType.None || step.OutputSignal[PinType.I2].Value == StepOutputSignalType.QIO5)
                value += 2;
            if (step.OutputSignal[PinType.I3].Value == StepOutputSignalType.None || step.OutputSignal[PinType.I3].Value == StepOutputSignalType.QIO6)
                value += 4;
            if (step.OutputSignal[PinType.OKY1].Value == StepOutputSignalType.None)
                value += 8;
            if (step.OutputSignal[PinType.I0].Value == StepOutputSignalType.None)
                value += 16;
            return value;
        }
        #endregion

        #region GetOptionCode

        /// <summary>
        /// Packs the trigger mode via GetValue_EL_HU_IR from bit 0 and the debounce via GetValue_FS
        /// at bit 3, then repeats the same pair from bits 4 and 7 for the second mode. For a mode
        /// switch pin the upper half stays zero. When modeSwitch is false, the upper half copies
        /// the primary input option.
        /// </summary>
        private int OptionCode_TriggerMode(NY3Pin pin, bool isModeSwitchPin, bool modeSwitch)
        {
            var value = GetValue_EL_HU_IR(pin.InputOption.TriggerMode);
            value += GetValue_FS(pin.InputOption.Debounce.Value) << 3;

            if (isModeSwitchPin)
                return value;

            var _2ndTriggerMode = modeSwitch ? pin.InputOption_2nd.TriggerMode : pin.InputOption.TriggerMode;
            var _2ndDebounce = modeSwitch ? pin.InputOption_2nd.Debounce : pin.InputOption.Debounce;
            value += GetValue_EL_HU_IR(_2ndTriggerMode) << 4;
            value += GetValue_FS(_2ndDebounce.Value) << 7;
            return value;
        }
        #endregion

        #region For GenerateSentenceTable
        /// <summary>
        /// Writes the page-one start table. The region before the IO1 slot first gets
        /// ADDRESS_STEP_AND_VOICE_ROM from FillStartTable. Then one entry is written per OKY1
        /// sentence, and the fixed IO1, IO2, IO3 and POP slots follow.
        /// </summary>
        private void GenerateStartTable_1nd(byte[] data, QSpeechProject project)
        {
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);
            var count = 0;
            FillStartTable(data, 0, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);
            if (pins[PinType.I0].Range.Enabled)
            {
                // Entries run for i from 0 through Range.Value inclusive, capped by the number of
                // OKY1 sentences. Range.Value=3 writes 4 entries at 0, START_TABLE_LENGTH, and so
                // on. count tracks the bytes written, so a later slot is skipped when these
                // entries already reach past its offset.
                for (var i = 0; i < project.Sentences.Items[StepTableType.OKY1].SentenceCollection.Count; i++)
                {
                    if (i > pins[PinType.I0].Range.Value)
                        break;
                    GenerateStartTable(data, i * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences, StepTableType.OKY1, i));
                    count += START_TABLE_LENGTH;
                }
            }

            // restOKY1 rotates through OKY1 sentences for slots whose pin has no range of its own,
            // and wraps to 0 once it passes okyCount. With okyCount=1, IO1 gets sentence 0, IO2
            // gets 1, and IO3 wraps back to 0.
            var restOKY1 = 0;
            var okyCount = pins[PinType.I0].Range.Value;

            //IO1
            if (count <= ADDRESS_SENTENCE_TABLE_IO1)
            {
                var address = ADDRESS_STEP_AND_VOICE_ROM;
                if (pins[PinType.I1].Range.Enabled)
                    address = GetStartTableAddress(project.Sentences, pins[PinType.I1].Range.SentenceType.Value, pins[PinType.I1].Range.Value);
                else
                {
                    // Takes the next OKY1 sentence in the rotation. This first use does not check
                    // for wrap because restOKY1 is still 0 here.
                    address = GetStartTableAddress(project.Sentences, StepTableType.OKY1, restOKY1);
                    restOKY1++;
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1, address);
            }

            //IO2
            if (count <= ADDRESS_SENTENCE_TABLE_IO2)
            {
                var address = ADDRESS_STEP_AND_VOICE_ROM;
                if (pins[PinType.I2].Range.Enabled)
                    address = GetStartTableAddress(project.Sentences, pins[PinType.I2].Range.SentenceType.Value, pins[PinType.I2].Range.Value);
                else
                {
                    if (restOKY1 > okyCount)
                        restOKY1 = 0;
                    address = GetStartTableAddress(project.Sentences, StepTableType.OKY1, restOKY1);
                    restOKY1++;
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2, address);
            }

            //IO3
            if (count <= 252)
            {
                // The IO3 slot never consults a pin range and always takes the next rotated OKY1
                // sentence.
                if (restOKY1 > okyCount)
                    restOKY1 = 0;
                var address = GetStartTableAddress(project.Sentences, StepTableType.OKY1, restOKY1);
                restOKY1++;
                GenerateStartTable(data, 252, address);
            }

            //POP
            if (count <= ADDRESS_SENTENCE_TABLE_POP)
            {
                // Without an enabled POP sentence, the slot points at the start of the step and
                // voice ROM.
                var address = ADDRESS_STEP_AND_VOICE_ROM;
                if (project.Sentences.POPSentence.Enabled)
                    address = address = GetStartTableAddress(project.Sentences, project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value);
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, address);
            }
        }

        /// <summary>
        /// Writes the page-two start table using the same slot layout as page one, but the default
        /// address is 65535 rather than the ROM start. The OKY1 area is refilled with
        /// ADDRESS_STEP_AND_VOICE_ROM only when I0 has a second range. Unranged IO slots fall back
        /// to rotated OKY1 sentences only when ModeSwitch is Disable; otherwise those slots keep
        /// 65535.
        /// </summary>
        private void GenerateStartTable_2nd(byte[] data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);
            var count = 0;
            FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, 65535);
            if (pins[PinType.I0].Range_2nd.Enabled)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);
                for (var i = 0; i < project.Sentences_Page2.Items[StepTableType.OKY1].SentenceCollection.Count; i++)
                {
                    if (i > pins[PinType.I0].Range_2nd.Value)
                        break;
                    // Page-two OKY1 entries are written relative to
                    // ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, with the inclusive Range_2nd.Value bound
                    // handled as on page one.
                    GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 + i * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences_Page2, StepTableType.OKY1, i));
                    count += START_TABLE_LENGTH;
                }
            }

            var restOKY1 = 0;
            var okyCount = pins[PinType.I0].Range_2nd.Value;

            //IO1
            if (count <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
            {
                var address = 65535;
                if (pins[PinType.I1].Range_2nd.Enabled)
                    address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.I1].Range_2nd.SentenceType.Value, pins[PinType.I1].Range_2nd.Value);
                else if (option.ModeSwitch.Value == SwitchType.Disable)
                {
                    address = GetStartTableAddress(project.Sentences_Page2, StepTableType.OKY1, restOKY1);
                    restOKY1++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, address);
            }

            //IO2
            if (count <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2)
            {
                var address = 65535;
                if (pins[PinType.I2].Range_2nd.Enabled)
                    address = GetStartTableAddress(project.Sentences_Page2, pins[PinType.I2].Range_2nd.SentenceType.Value, pins[PinType.I2].Range_2nd.Value);
                else if (option.ModeSwitch.Value == SwitchType.Disable)
                {
                    if (restOKY1 > okyCount)
                        restOKY1 = 0;
                    address = GetStartTableAddress(project.Sentences_Page2, StepTableType.OKY1, restOKY1);
                    restOKY1++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2_PAGE2, address);
            }

            //IO3
            if (count <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2)
            {
                // The IO3 slot gets a rotated OKY1 sentence only when ModeSwitch is Disable, and
                // otherwise stays 65535.
                var address = 65535;
                if (option.ModeSwitch.Value == SwitchType.Disable)
                {
                    if (restOKY1 > okyCount)
                        restOKY1 = 0;
                    address = GetStartTableAddress(project.Sentences_Page2, StepTableType.OKY1, restOKY1);
                    restOKY1++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO3_PAGE2, address);
            }

            //POP
            if (count <= ADDRESS_SENTENCE_TABLE_POP_PAGE2)
            {
                // An enabled page-two POP sentence wins. With ModeSwitch Disable the slot falls
                // back to the ROM start, and with ModeSwitch Enable it stays 65535.
                var address = 65535;
                if (project.Sentences_Page2.POPSentence.Enabled)
                    address = GetStartTableAddress(project.Sentences_Page2, project.Sentences_Page2.POPSentence.SentenceType.Value, project.Sentences_Page2.POPSentence.Value);
                else if (option.ModeSwitch.Value == SwitchType.Disable)
                    address = ADDRESS_STEP_AND_VOICE_ROM;

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP_PAGE2, address);
            }
        }

        #endregion

        #region GenerateSentence

        /// <summary>
        /// Encodes one sentence and returns its bytes padded with 0x1F to a multiple of 16, or an
        /// empty array for a null sentence. offset is the number of bytes emitted before this
        /// sentence, so each step.Address becomes absolute: ROM base plus offset plus position. A
        /// step can emit both a voice record and a mute record. Steps without a section emit
        /// nothing and get no address.
        /// </summary>
        private byte[] GenerateStep(NY3Sentence sentence, int offset, bool insertMute)
        {
            var results = new List<byte>();

            if (sentence != null)
            {
                var stepStart = 0;
                if (insertMute)
                {
                    results.AddRange(GenerateVirtualMuteSection(false, false));
                    stepStart = results.Count;
                }
                foreach (var step in sentence.Where(step => step.Section != null && step.Section.Value != null))
                {
                    // The address is taken before the step's records are added, so it points at
                    // the step's first record.
                    step.Address = offset + ADDRESS_STEP_AND_VOICE_ROM + results.Count;

                    #region Step Voice Section

                    if (step.Section.Value.SectionType != SectionType.Mute)
                    {
                        var stepValues = GenerateVoiceStep(step);
                        stepValues[0] = 0x1F;
                        stepValues[1] = 0x1F;
                        // The QIO mask is at most 15, so adding 0x10 for an end step never
                        // collides with it.
                        stepValues[2] = (byte)(GetStepOutput_QIO(step) + (step.IsEndStep ? 0x10 : 0x00));
                        stepValues[3] = (byte)GetStepOutput_IO(step);
                        stepValues[4] = PlaySpeedTable[step.PlaySpeed.Value];
                        // The section address is shifted back by 128 and split into 5-, 5- and
                        // 3-bit fields, and its low 7 bits are dropped. Example: Address 0x10080
                        // gives 0x10000, so byte 5 is 0, byte 6 is 0x10, and byte 7 is 0x08, or
                        // 0x18 when not inverted.
                        var voiceAddress = (step.Section.Value.Address - 128) & 0x3FFFFF;
                        stepValues[5] = (byte)((voiceAddress >> 7) & 0x1F);
                        stepValues[6] = (byte)((voiceAddress >> 12) & 0x1F);
                        stepValues[7] = (byte)((voiceAddress >> 17) & 0x07);
                        stepValues[7] += 0x08;
                        if (step.Invert.Value == StepInvertType.None)
                            stepValues[7] += 0x10;

                        results.AddRange(stepValues);
                    }

                    #endregion

                    #region Step Mute Section

                    // The mute record gets the same header bytes as the voice record. For inverted
                    // steps byte 7 is lowered by 0x10, the opposite of the voice record, which
                    // adds 0x10 when the step is not inverted.
                    if (step.Section.Value.Mute.Value > 0)
                    {
                        var stepValues = GenerateMuteStep(step.Section.Value.Mute.Value, step.PlaySpeed.Value);
                        stepValues[0] = 0x1F;
                        stepValues[1] = 0x1F;
                        stepValues[2] = (byte)(GetStepOutput_QIO(step) + (step.IsEndStep ? 0x10 : 0x00));
                        stepValues[3] = (byte)GetStepOutput_IO(step);
                        if (step.Invert.Value == StepInvertType.Invert)

                            stepValues[7] -= 0x10;
                        results.AddRange(stepValues);
                    }

                    #endregion

                }

                // Moves the first step's address back over the virtual mute header so that the
                // sentence starts at that header. Example: with offset 0 and an 8-byte header, the
                // address goes from ROM base+8 to ROM base+0.
                if (insertMute && sentence.Count > 0)
                    sentence[0].Address -= stepStart;
            }

            while (results.Count % 16 > 0) results.Add(0x1F);
            return results.ToArray();
        }

        #endregion


        #region GenerateOption

        /// <summary>
        /// Returns 0 when the pin has no sink current and 1 for any sink setting.
        /// </summary>
        private int GetValue_OPCMB(NY3Pin pin)
        {
            if (pin.OutputOption.SinkCurrent.Value == SinkCurrentType.None)
                return 0;
            return 1;
        }

        /// <summary>
        /// Returns 0 only for a pin that outputs something other than Voice or None with Large sink
        /// current, and 1 in every other case.
        /// </summary>
        private int GetValue_LargeSink(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.Voice || pin.OutputOption.OutputType.Value == PinOutputType.None
                || pin.OutputOption.SinkCurrent.Value != SinkCurrentType.Large)
                return 1;
            return 0;
        }

        /// <summary>
        /// Returns 1 only when the pin's trigger function is Replay.
        /// </summary>
        private int GetValue_OPRDM(NY3Pin pin)
        {
            if (pin.InputOption.TriggerFunction.Value != PinTriggerFunciton.Replay)
                return 0;
            return 1;
        }

        /// <summary>
        /// Returns 1 only when the pin's reset switch is Disable.
        /// </summary>
        private int GetValue_OPRU(NY3Pin pin)
        {
            if (pin.InputOption.Reset.Value != OKYResetSwitch.Disable)
                return 0;
            return 1;
        }

        /// <summary>
        /// Returns 1 when no pin has SinkCurrentType.None, which includes an empty pin set.
        /// </summary>
        private int GetValue_OP_CC(Dictionary<PinType, NY3Pin> pins)
        {
            if (!pins.Any(kvp => kvp.Value.OutputOption.SinkCurrent.Value == SinkCurrentType.None))
                return 1;
            return 0;
        }

        /// <summary>
        /// Returns 0 only when both toggle and pause/resume are enabled.
        /// </summary>
        private int GetValue_OP_TOG(NY3Option option)
        {
            if (option.ToggleOnOff.Value == SwitchType.Disable || option.PauseResume.Value == SwitchType.Disable)
                return 1;
            return 0;
        }

        /// <summary>
        /// Checks are ordered. Both features enabled, a toggle key of I0, or pause disabled all
        /// give 0. Otherwise a toggle key of I1 gives 2, I2 gives 3, and any other key gives 0.
        /// Example: toggle Disable, pause Enable, key I1 gives 2.
        /// </summary>
        private int GetValue_AL(NY3Option option)
        {
            //Toggle:ON, Pause:ON
            if (option.ToggleOnOff.Value == SwitchType.Enable && option.PauseResume.Value == SwitchType.Enable)
                return 0;
            if (option.ToggleOnOff.Key.Value == PinType.I0
                 || option.PauseResume.Value == SwitchType.Disable)
                return 0;
            if (option.ToggleOnOff.Key.Value == PinType.I1)
                return 2;
            if (option.ToggleOnOff.Key.Value == PinType.I2)
                return 3;
            return 0;
        }

        /// <summary>
        /// This is the exact complement of GetValue_LargeSink for the same pin.
        /// </summary>
        private int GetValue_Sink0(NY3Pin pin)
        {
            //如果为无VOICE; ONE_TIME/SUSTAIN/ALT_STEP; 指定为SINK=0,    
            if (pin.OutputOption.OutputType.Value == PinOutputType.Voice || pin.OutputOption.OutputType.Value == PinOutputType.None
                || pin.OutputOption.SinkCurrent.Value != SinkCurrentType.Large)
                return 0;
            return 1;
        }

        #endregion

        #region private

        /// <summary>
        /// Predicts the byte size of a table's step records. It adds STEP_LENGTH per voice record
        /// and per mute record, plus one extra record for the POP sentence when insertMute is set.
        /// The total is rounded with DataAlignment to 16 after each sentence, mirroring the 16-byte
        /// padding in the per-sentence GenerateStep.
        /// </summary>
        private int CaculateStepSize(ObservableCollection<NY3Sentence> sentences, bool insertMute, int PoPSentenceNO)
        {
            var lengthLeft = 0;
            if (sentences != null)
            {
                foreach (var sentence in sentences)
                {
                    // 如果有IAO的插入的问题，那就放在Sentence的最开始阶段，保证对齐的时候IAO的步骤不会断开
                    if (insertMute && sentence.Index == PoPSentenceNO)
                        lengthLeft += STEP_LENGTH;

                    foreach (var step in sentence.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                            lengthLeft += STEP_LENGTH;
                        if (step.Section.Value.Mute.Value > 0)
                            lengthLeft += STEP_LENGTH;
                    }
                    lengthLeft = DataAlignment(lengthLeft, 16);
                }
            }
            return lengthLeft;
        }

        /// <summary>
        /// Virtual mute is inserted only when both MotorRecover and PowerOnPlay are disabled.
        /// </summary>
        private bool IsInsertVirtualMute(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            return option.MotorRecover.Value == SwitchType.Disable && option.PowerOnPlay.Value == SwitchType.Disable;
        }

        /// <summary>
        /// Returns true on the first step that uses QIO4 on I1, QIO5 on I2 or QIO6 on I3, and
        /// returns false when no step in any table does.
        /// </summary>
        private bool IsSecondQIO(Option_Sentence sentences)
        {
            var isSecond = false;
            foreach (var step in sentences.Items.SelectMany(kvp => kvp.Value))
            {
                if (step.OutputSignal[PinType.I1].Value == StepOutputSignalType.QIO4 || step.OutputSignal[PinType.I2].Value == StepOutputSignalType.QIO5 || step.OutputSignal[PinType.I3].Value == StepOutputSignalType.QIO6)
                {
                    isSecond = true;
                    break;
                }
            }
            return isSecond;
        }

        /// <summary>
        /// Sums the predicted step sizes of every enabled table on both pages. Only the table whose
        /// type matches that page's POP sentence counts the virtual mute record. This call also
        /// refreshes InsertVertualMute as a side effect.
        /// </summary>
        private int GetStepSize(QSpeechProject project)
        {
            InsertVertualMute = IsInsertVirtualMute(project);

            var lengthLeft = project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, InsertVertualMute && project.Sentences.POPSentence.SentenceType.Value == kvp.Key, project.Sentences.POPSentence.Value));

            lengthLeft += project.Sentences_Page2.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, InsertVertualMute && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key, project.Sentences_Page2.POPSentence.Value));

            // Adds 16 only when any steps exist, then rounds up to VOICE_ALIGNMENT. Example for an
            // alignment of 256: 300 becomes 316 and then 512, while 0 stays 0.
            if (lengthLeft > 0)
                lengthLeft += 16;

            //对齐到VOICE_ALIGNMENT
            lengthLeft = (int)(Math.Ceiling((float)lengthLeft / VOICE_ALIGNMENT) * VOICE_ALIGNMENT);
            return lengthLeft;
        }

        /// <summary>
        /// Set by Build from all step outputs on both pages. It controls bit 6 of option byte 0x203
        /// and where the 5-bit scale table starts.
        /// </summary>
        private bool SecondQIO { get; set; }

        /// <summary>
        /// Set by Build and again by GetStepSize. GenerateStep reads it to decide whether the POP
        /// sentence gets a virtual mute header.
        /// </summary>
        private bool InsertVertualMute { get; set; }
        #endregion

        /// <summary>
        /// Writes the option block from 0x200 to 0x21F. Each byte starts from a fixed base, and bit
        /// fields derived from the option and the pins are added to it. Because fields are combined
        /// with +=, each field must stay inside its own bits or it would carry into its neighbour.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);

            // Example: base 0x06, plus 1 for QIO_Phase PWM, plus 0x18 for LVR enabled, plus 0x20
            // for ModeSwitch Disable, gives at most 0x3F.
            data[0x200] = 0x06;
            data[0x200] += (byte)(option.PWM.Value == PWMTypes.QIO_Phase ? 0x01 : 0x00);
            data[0x200] += (byte)((option.LVR.Value == SwitchType.Enable ? 3 : 0) << 3);
            data[0x200] += (byte)((option.ModeSwitch.Value == SwitchType.Disable ? 1 : 0) << 5);

            data[0x201] = 0x05;
            // ModeSwitch drives bit 1 and bit 4 in opposite directions, so exactly one of them is
            // set.
            data[0x201] += (byte)((option.ModeSwitch.Value == SwitchType.Disable ? 0 : 1) << 1);
            data[0x201] += (byte)((option.ModeSwitch.Value == SwitchType.Disable ? 1 : 0) << 4);
            data[0x201] += (byte)(GetValue_AL(option) << 5);

            data[0x202] = 0x00;
            data[0x202] += (byte)(GetValue_OP_TOG(option) << 2);
            data[0x202] += (byte)((option.PowerOnLoop.Value == SwitchType.Enable ? 0 : 1) << 3);
            // Bit 4 is cleared only when both ModeSwitch and PowerOnPlay are enabled.
            data[0x202] += (byte)(((option.ModeSwitch.Value == SwitchType.Enable && option.PowerOnPlay.Value == SwitchType.Enable) ? 0 : 1) << 4);
            data[0x202] += (byte)((option.KeyPriority.Value == KeyPriorityType.High ? 1 : 0) << 5);
            data[0x202] |= 0x40;
            data[0x202] += (byte)((option.PauseResume.Value == SwitchType.Enable ? 1 : 0) << 7);

            data[0x203] = OptionCode_InputType(pins[PinType.I0], true);
            data[0x203] += (byte)(GetValue_OPCMB(pins[PinType.I0]) << 3);
            data[0x203] += 0x10;
            data[0x203] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Disable ? 0 : 1) << 5);
            // Build computes SecondQIO before calling base.Build, so this bit reflects the current
            // project's step outputs.
            data[0x203] += (byte)((SecondQIO ? 0 : 1) << 6);
            data[0x203] += (byte)(GetValue_LargeSink(pins[PinType.I0]) << 7);

            data[0x204] = OptionCode_InputType(pins[PinType.OKY1], true);
            data[0x204] += (byte)(GetValue_OPCMB(pins[PinType.OKY1]) << 3);
            data[0x204] += 0x10;
            data[0x204] += 0x40;
            data[0x204] += 0x80;

            data[0x205] = OptionCode_InputType(pins[PinType.I1], true);
            data[0x205] += (byte)(GetValue_OPCMB(pins[PinType.I1]) << 3);
            // I1 occupies the low nibble and I2 the high nibble, each holding an input type and an
            // OPCMB bit at the top of the nibble.
            data[0x205] += (byte)(OptionCode_InputType(pins[PinType.I2], true) << 4);
            data[0x205] += (byte)(GetValue_OPCMB(pins[PinType.I2]) << 7);

            data[0x206] = OptionCode_InputType(pins[PinType.I3], true);
            data[0x206] += (byte)(GetValue_OPCMB(pins[PinType.I3]) << 3);
            data[0x206] += (byte)(GetValue_LargeSink(pins[PinType.I1]) << 5);
            data[0x206] += (byte)(GetValue_LargeSink(pins[PinType.I2]) << 6);
            data[0x206] += 0x80;

            data[0x207] = OptionCode_OutputType(pins[PinType.I0]);
            data[0x207] += 0x60;

            data[0x208] = 0x08;
            data[0x208] += 0x20;

            data[0x209] = 0x08;
            data[0x209] += 0x20;

            data[0x20A] = OptionCode_OutputType(pins[PinType.I2]);
            data[0x20A] += (byte)(OptionCode_OutputType2(pins[PinType.I2]) << 5);

            data[0x20B] = OptionCode_OutputType(pins[PinType.I1]);
            data[0x20B] += (byte)(OptionCode_OutputType2(pins[PinType.I1]) << 5);

            data[0x20C] = (byte)((option.TableRandom.Value == SwitchType.Enable ? 1 : 0));
            data[0x20C] += (byte)(GetValue_OPRDM(pins[PinType.I0]) << 1);
            data[0x20C] += (byte)(GetValue_OPRDM(pins[PinType.OKY1]) << 2);
            data[0x20C] += (byte)(GetValue_OPRU(pins[PinType.I0]) << 3);
            data[0x20C] += (byte)(GetValue_OPRU(pins[PinType.OKY1]) << 4);
            data[0x20C] |= 0x20;
            data[0x20C] += (byte)((option.POPInterrupt.Value == SwitchType.Enable ? 1 : 0) << 6);
            var popSwitch = option.ModeSwitch.Value == SwitchType.Disable ? option.POPInterrupt_2nd.Value : option.POPInterrupt.Value;
            data[0x20C] += (byte)((popSwitch == SwitchType.Enable ? 1 : 0) << 7);

            // modeSwitch is passed as true when ModeSwitch is Disable, so the upper nibble takes
            // I0's second input option only in that case. Otherwise it repeats the primary option.
            data[0x20D] = (byte)OptionCode_TriggerMode(pins[PinType.I0], false, option.ModeSwitch.Value == SwitchType.Disable);
            // OKY1 repeats its primary trigger mode and debounce in both nibbles, the same result
            // OptionCode_TriggerMode gives with modeSwitch false.
            data[0x20E] = (byte)GetValue_EL_HU_IR(pins[PinType.OKY1].InputOption.TriggerMode);
            data[0x20E] += (byte)(GetValue_FS(pins[PinType.OKY1].InputOption.Debounce.Value) << 3);
            data[0x20E] += (byte)(GetValue_EL_HU_IR(pins[PinType.OKY1].InputOption.TriggerMode) << 4);
            data[0x20E] += (byte)(GetValue_FS(pins[PinType.OKY1].InputOption.Debounce.Value) << 7);

            // For I1 the same flag is also the mode switch pin argument. ModeSwitch Disable leaves
            // the upper nibble zero, and Enable copies the primary option into it.
            data[0x20F] = (byte)OptionCode_TriggerMode(pins[PinType.I1], option.ModeSwitch.Value == SwitchType.Disable, option.ModeSwitch.Value == SwitchType.Disable);
            data[0x210] = (byte)OptionCode_TriggerMode(pins[PinType.I2], false, option.ModeSwitch.Value == SwitchType.Disable);

            data[0x211] = (byte)GetValue_EL_HU_IR(pins[PinType.I3].InputOption.TriggerMode);
            data[0x211] += (byte)(GetValue_FS(pins[PinType.I3].InputOption.Debounce.Value) << 3);
            data[0x211] += (byte)(GetValue_EL_HU_IR(pins[PinType.I3].InputOption.TriggerMode) << 4);
            data[0x211] += (byte)(GetValue_FS(pins[PinType.I3].InputOption.Debounce.Value) << 7);

            // Stores 128 minus the inclusive I0 range count. Example: Range.Value 3 gives 124. A
            // disabled first range writes 0, while a disabled second range writes 0x7F.
            data[0x212] = 0x00;
            if (pins[PinType.I0].Range.Enabled)
                data[0x212] = (byte)(128 - (pins[PinType.I0].Range.Value + 1));

            data[0x213] = 0x7F;
            if (pins[PinType.I0].Range_2nd.Enabled)
                data[0x213] = (byte)(128 - (pins[PinType.I0].Range_2nd.Value + 1));

            data[0x214] = 0x7F;
            data[0x215] = 0x7F;
            data[0x216] = 0x00;

            data[0x217] = 0x4C;
            // The two values differ only in bit 5, which is set when I0's trigger function is
            // Replay.
            if (pins[PinType.I0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Replay)
                data[0x217] = 0x6C;

            data[0x218] = (byte)GetValue_OP_CC(pins);
            data[0x218] += (byte)((option.VDD.Value == VoltageType.V5 ? 1 : 0) << 2);
            data[0x218] += (byte)((option.AntiNoise.Value == SwitchType.Enable ? 0 : 1) << 7);
            data[0x218] += 0x3A;

            data[0x219] = 0xE0;

            data[0x21A] = 0xC3;
            data[0x21A] += 0x18;

            // Packs one Large-sink bit per pin for I0, I1, I2, I3 and OKY1 in bits 0 to 4, with
            // the top three bits forced on.
            data[0x21B] = (byte)GetValue_Sink0(pins[PinType.I0]);
            data[0x21B] += (byte)(GetValue_Sink0(pins[PinType.I1]) << 1);
            data[0x21B] += (byte)(GetValue_Sink0(pins[PinType.I2]) << 2);
            data[0x21B] += (byte)(GetValue_Sink0(pins[PinType.I3]) << 3);
            data[0x21B] += (byte)(GetValue_Sink0(pins[PinType.OKY1]) << 4);
            data[0x21B] |= 0xE0;

            data[0x21C] = 0xEF;
            // The low nibble depends on the PWM type, and the upper bits are then forced with
            // 0xD0.
            data[0x21D] = (byte)(option.PWM.Value == PWMTypes.QIO_Phase ? 0x05 : 0x0A);
            data[0x21D] |= 0xD0;

            data[0x21E] = 0x00;

            data[0x21F] = 0xFE;
        }
        #region GenerateStep
        /// <summary>
        /// Emits the full step area. It starts with GenerateReserveStep(255), then encodes every
        /// sentence of each enabled page-one table, then page two. Each sentence receives the
        /// current output length as its offset, so recorded addresses are absolute. The traversal
        /// matches GetStepSize, which sizes the same tables.
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            var results = new List<byte>();
            results.AddRange(GenerateReserveStep(255));
            foreach (var pair in project.Sentences.Items)
            {
                if (!pair.Value.Enabled)
                    continue;
                foreach (var sentence in pair.Value.SentenceCollection)
                {
                    // A virtual mute header goes only on the POP sentence: the table type and
                    // sentence index must both match, and InsertVertualMute must be true.
                    var insertMute = InsertVertualMute && project.Sentences.POPSentence.SentenceType.Value == pair.Key && sentence.Index == project.Sentences.POPSentence.Value;

                    var results_sentences = GenerateStep(sentence, results.Count, insertMute);
                    results.AddRange(results_sentences);
                }
            }
            foreach (var pair in project.Sentences_Page2.Items)
            {
                if (!pair.Value.Enabled)
                    continue;
                foreach (var sentence in pair.Value.SentenceCollection)
                {
                    var insertMute = InsertVertualMute && project.Sentences_Page2.POPSentence.SentenceType.Value == pair.Key && sentence.Index == project.Sentences_Page2.POPSentence.Value;

                    var results_sentences = GenerateStep(sentence, results.Count, insertMute);
                    results.AddRange(results_sentences);
                }
            }
            // Padding to VOICE_ALIGNMENT with 0x1F keeps the following voice data aligned.
            while (results.Count % VOICE_ALIGNMENT > 0)
                results.Add(0x1F);
            return results.ToArray();
        }
        #endregion

        /// <summary>
        /// Page one is written before page two, and each writes its own range of the table.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            GenerateStartTable_1nd(data, project);
            GenerateStartTable_2nd(data, project);
        }

        /// <summary>
        /// Stores a value as two bytes, the low 5 bits followed by the remaining bits, and advances
        /// address by 2. Example: 0x3A5 becomes 0x05, 0x1D.
        /// </summary>
        protected override void SetScaleCode(byte[] data, ref int address, int value)
        {
            data[address++] = (byte)(value & 0x1F);
            data[address++] = (byte)(value >> 0x05);
        }
        /// <summary>
        /// Writes the 5-bit scale in two runs and the 6-bit scale from 0x800, two bytes per value.
        /// The first run holds offset rows of scaleCount values each, starting at 0x220 for 15 rows
        /// or at 0x300 for 8 rows when SecondQIO is set. The rest starts at 0x400. Example: with 16
        /// columns, 15 rows take 480 bytes and end exactly at 0x400, and 8 rows from 0x300 take 256
        /// bytes and do the same.
        /// </summary>
        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            #region GenerateScale
            //1st
            var values = GetScale_5Bits();

            var index = 0x220;
            var offset = 15;
            var scaleCount = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3)[ScaleType._5bitsAlignWithPT].GetLength(1);
            if (SecondQIO)
            {
                index = 0x300;
                offset = 8;
            }
            for (var i = 0; i < scaleCount * offset; i++)
                SetScaleCode(data, ref index, values[i]);

            index = 0x400;
            for (var i = scaleCount * offset; i < values.Length; i++)
                SetScaleCode(data, ref index, values[i]);

            //2ed
            values = GetScale_6Bits();
            index = 0x800;
            foreach (var value in values)
                SetScaleCode(data, ref index, value);
            #endregion
        }

        /// <summary>
        /// Places each voice section after the step area, recording its address as it is appended.
        /// Each section is padded to VOICE_ALIGNMENT with 0xFF. Since GetStepSize is already
        /// aligned, every section address is the ROM base plus a multiple of the alignment.
        /// </summary>
        protected override byte[] GenerateVoiceData(QSpeechProject project)
        {
            var offset = ADDRESS_STEP_AND_VOICE_ROM + GetStepSize(project);
            var results = new List<byte>();

            foreach (var section in project.VoiceSection.Items)
            {
                section.Address = offset + results.Count;
                results.AddRange(section.EncodeData_OTP);
                while (results.Count % VOICE_ALIGNMENT > 0)
                    results.Add(0xFF);
            }
            return results.ToArray();
        }

        /// <summary>
        /// Flattens the 5-bit scale row by row and rotates each row left by one, moving column 0 to
        /// the end. Example: a row [a, b, c, d] is emitted as [b, c, d, a].
        /// </summary>
        public static int[] GetScale_5Bits()
        {
            var result = new List<int>();
            var scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3);
            for (var i = 0; i < scale[ScaleType._5bitsAlignWithPT].GetLength(0); i++)
            {
                var temp = new int[scale[ScaleType._5bitsAlignWithPT].GetLength(1)];
                for (var j = 0; j < temp.Length - 1; j++)
                    temp[j] = scale[ScaleType._5bitsAlignWithPT][i, j + 1];
                temp[temp.Length - 1] = scale[ScaleType._5bitsAlignWithPT][i, 0];
                result.AddRange(temp);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Flattens the 6-bit scale into 32 values per row. Columns 0 to 15 of every row are
        /// inserted at the front in row order. Each row's columns 16 to 30, followed by a 0, are
        /// appended after them. Example: two rows give A0 A1 B0 0 B1 0. The table needs at least 31
        /// columns.
        /// </summary>
        public static int[] GetScale_6Bits()
        {
            var result = new List<int>();
            var scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3);
            for (var i = 0; i < scale[ScaleType._6bitsAlignWithPT].GetLength(0); i++)
            {
                var temp = new int[16];
                for (var j = 0; j < temp.Length; j++)
                    temp[j] = scale[ScaleType._6bitsAlignWithPT][i, j];
                result.InsertRange(i * temp.Length, temp);

                temp = new int[15];
                for (var j = 0; j < temp.Length; j++)
                    temp[j] = scale[ScaleType._6bitsAlignWithPT][i, j + 16];
                result.AddRange(temp);

                result.Add(0);
            }

            return result.ToArray();
        }

        #region OTPGenerater
        /// <summary>
        /// Both flags must be set before base.Build runs the generation stages. SecondQIO is true
        /// when either page uses a second-set QIO output.
        /// </summary>
        public override byte[] Build(QSpeechProject project)
        {
            SecondQIO = IsSecondQIO(project.Sentences);
            SecondQIO = SecondQIO || IsSecondQIO(project.Sentences_Page2);
            InsertVertualMute = IsInsertVirtualMute(project);
            return base.Build(project);
        }

        /// <summary>
        /// Voice sizes are computed by a fresh NY3DBOTPGenerater instance.
        /// </summary>
        public override int CaculateVoiceSize(Quaneno.QSpeech.Core.ICBody body, NY3Section section, bool sizeAlignment = true)
        {
            return new NY3DBOTPGenerater().CaculateVoiceSize(body, section);
        }

        /// <summary>
        /// The total ROM size is also taken from a fresh NY3DBOTPGenerater instance.
        /// </summary>
        public override int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true)
        {
            return new NY3DBOTPGenerater().CaculateTotalROMSize(project);
        }
        #endregion
    }
}
