/*
 * Produces the OTP image for the NY3AC series on top of the shared NY3 OTP generator.
 * GenerateOption fills option bytes 0x200–0x21F from the power-on, pin and voltage settings plus
 * fixed values. GenerateScaleCode writes two fixed 16-byte tables at 0x300, and GenerateStep emits
 * the step records for every sentence. GenerateStep assigns each step's Address, and
 * GenerateStartTable reads those addresses, so the start table relies on the steps having been
 * generated first.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3ACOTPGenerater : AbstractNY3PBGenerater
    {
        /// <summary>
        /// Returns the value written into byte 3 of each step record: 31 when the resolved output
        /// signal type has numeric value 0, and 29 otherwise. The type stays None unless power-on
        /// play is Off and PIN0 is an NY3Pin. In that case PIN0's output type is converted to
        /// StepOutputSignalType by name, and Enum.Parse throws if no member has that name.
        /// </summary>
        private int GetStepOutput_IO(QSpeechProject project)
        {
            var type = StepOutputSignalType.None;
            var prgOption = project.Option as NY3Option;
            if (prgOption != null && prgOption.PowerOnPlay.Value == SwitchType.Off)
            {
                var prgPin = project.Pins[PinType.PIN0] as NY3Pin;
                if (prgPin != null)
                {
                    type = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{prgPin.OutputOption.OutputType.Value}");
                }
            }
            var stepOutputIo = 29;
            if ((int)type == 0)
            {
                stepOutputIo += 2;
            }
            return stepOutputIo;
        }

        /// <summary>
        /// Sink bit for bit 0 of 0x21B: 0 for output type ALT1 or None, and 1 for any other type.
        /// </summary>
        private int GetValue_Sink0(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.ALT1 || pin.OutputOption.OutputType.Value == PinOutputType.None)
            {
                return 0;
            }
            return 1;
        }

        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            var opt = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            data[0x200] = 0x06;
            data[0x200] += (byte)(opt.PowerOnPlay.Value == SwitchType.On ? 0x08 : 0x00);
            data[0x201] = 0x07;
            // 0x202 starts at 0xC0 and gains 0x08 when power-on loop is Off and 0x10 when power-on
            // play is Off; with both Off it becomes 0xD8.
            data[0x202] = 0xC0;
            if (opt.PowerOnLoop.Value == SwitchType.Off)
            {
                data[0x202] += 0x08;
            }
            if (opt.PowerOnPlay.Value == SwitchType.Off)
            {
                data[0x202] += 0x10;
            }

            // 0x203 input trigger
            data[0x203] = OptionCode_InputType(pins[PinType.PIN0], true);
            // The code from OptionCode_InputType is added to the fixed value 0x78 (0x08 + 0x70).
            data[0x203] += 0x08;
            data[0x203] += 0x70;

            // 0x204 input trigger
            data[0x204] = 0x13;
            data[0x204] += 0x08;
            data[0x204] += 0x40;
            data[0x204] += 0x80;

            // 0x205 input trigger
            data[0x205] = 0x33;
            data[0x205] += 0x08;
            data[0x205] += 0x80;

            // 0x206 input trigger
            data[0x206] = 0x03;
            data[0x206] += 0x08;
            data[0x206] += 0x20;
            data[0x206] += 0x40;
            data[0x206] += 0x80;

            data[0x207] = 0x62;

            // Out timing gen
            data[0x208] = 0x0C;
            data[0x209] = 0x0C;

            // 0x20A io sink
            data[0x20A] = OptionCode_OutputType(pins[PinType.PIN0]);
            data[0x20A] += (byte)(OptionCode_OutputType2(pins[PinType.PIN0]) << 5);

            data[0x20B] = 0x0C;

            // 0x20C trigger sel
            data[0x20C] = 0x01;
            // Bit 0 is always set, and bit 1 marks edge triggering.
            data[0x20C] += (byte)(pins[PinType.PIN0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Edge ? 0x02 : 0x00);

            // 0x20D Trigger function
            data[0x20D] = (byte)GetValue_EL_HU_IR(pins[PinType.PIN0].InputOption.TriggerMode);
            // The trigger-mode value and the debounce value are each written twice: trigger mode
            // at shifts 0 and 4, and debounce at shifts 3 and 7.
            data[0x20D] += (byte)(GetValue_FS(pins[PinType.PIN0].InputOption.Debounce.Value) << 3);
            data[0x20D] += (byte)(GetValue_EL_HU_IR(pins[PinType.PIN0].InputOption.TriggerMode) << 4);
            data[0x20D] += (byte)(GetValue_FS(pins[PinType.PIN0].InputOption.Debounce.Value) << 7);

            // duty1 timing gen
            data[0x20E] = 0x11;

            // duty2 timing gen
            data[0x20F] = 0x11;

            // V01 timing gen
            data[0x210] = 0x11;

            // V02 timing gen
            data[0x211] = 0x11;

            // Stores 128 minus (range + 1): range 0 gives 127 (0x7F), and range 10 gives 117
            // (0x75).
            data[0x212] = (byte)(128 - (pins[PinType.PIN0].Range.Value + 1));

            data[0x213] = 0x7F;

            data[0x214] = 0x3F;
            data[0x215] = 0x3F;
            data[0x216] = 0x00;

            // 0x217
            data[0x217] = 0x4C;

            // 0x218
            data[0x218] = 0x3B;
            // A 3.3 V supply turns 0x3B into 0x3F. Byte 0x219 is 0xF1 with power-on play On and
            // 0xE0 otherwise.
            data[0x218] += (byte)(opt.VDD.Value == VoltageType.V3_3 ? 0x04 : 0x00);
            data[0x219] = (byte)(opt.PowerOnPlay.Value == SwitchType.On ? 0xF1 : 0xE0);

            // 0x21A
            data[0x21A] = 0xC0;
            data[0x21A] += 0x18;

            // 0x21B
            data[0x21B] = 0xE0;
            // 0x21B is 0xE0 plus the sink bit plus 0x1E, so it ends as 0xFE or 0xFF.
            data[0x21B] += (byte)GetValue_Sink0(pins[PinType.PIN0]);
            data[0x21B] += 0x02;
            data[0x21B] += 0x04;
            data[0x21B] += 0x08;
            data[0x21B] += 0x10;

            // 0x21C
            data[0x21C] = 0xEF;

            // 0x21D
            data[0x21D] = 0xDA;

            // 0x21E
            data[0x21E] = 0x00;

            // 0x21F
            data[0x21F] = 0xFE;
        }

        /// <summary>
        /// FillStartTable covers offsets 0 up to the OKY2 sentence table using the step-area base,
        /// and then the OKY1 sentence entries are written from offset 0.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            FillStartTable(data, 0, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_STEP_AND_VOICE_ROM);
            GenerateStartTable(data, 0, project.Sentences.Items[StepTableType.OKY1].SentenceCollection);
            // The power-on entry points at the start of the step area. When power-on play is Off,
            // it points instead at the first step of the first OKY1 sentence, which needs at least
            // one sentence with one step.
            var powerOnStartAddress = ADDRESS_STEP_AND_VOICE_ROM;
            var prgOption = project.Option as NY3Option;
            if (prgOption != null && prgOption.PowerOnPlay.Value == SwitchType.Off)
            {
                powerOnStartAddress = (int)project.Sentences.Items[StepTableType.OKY1].SentenceCollection[0][0].Address;
            }
            base.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, powerOnStartAddress);
        }

        /// <summary>
        /// Copies two fixed 16-byte tables back to back into 0x300–0x31F.
        /// </summary>
        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            var firstScaleTable = new byte[]
            {
                0x10,
                0x07,
                0x1F,
                0x1F,
                0x10,
                0x0A,
                0x1F,
                0x1F,
                0x00,
                0x03,
                0x1F,
                0x1F,
                0x00,
                0x0E,
                0x1F,
                0x1F
            };
            var secondScaleTable = new byte[]
            {
                0x10,
                0x01,
                0x1F,
                0x1F,
                0x10,
                0x00,
                0x1F,
                0x1F,
                0x00,
                0x05,
                0x1F,
                0x1F,
                0x00,
                0x00,
                0x1F,
                0x1F
            };
            var address = 0x300;
            for (var i = 0; i < 0x10; i++)
            {
                data[address++] = firstScaleTable[i];
            }
            for (var j = 0; j < 0x10; j++)
            {
                data[address++] = secondScaleTable[j];
            }
        }

        /// <summary>
        /// Builds the step area: a reserved step first, then each sentence of every step table, not
        /// only OKY1. Each step's Address is the area base plus the byte count emitted so far.
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            var list = new List<byte>();
            list.AddRange(GenerateReserveStep(255));
            foreach (var item in
                from kvp in project.Sentences.Items
                from sentence in kvp.Value.SentenceCollection
                select sentence)
            {
                foreach (var step in item)
                {
                    step.Address = ADDRESS_STEP_AND_VOICE_ROM + list.Count;
                    // Sections with a nonzero type value get a voice record whose byte 2 is 0x0F,
                    // or 0x1F for an end step with no mute; when the end step has a mute, the mute
                    // record carries 0x1F instead. Byte 4 takes the option's play-speed code.
                    if ((int)step.Section.Value.SectionType != 0)
                    {
                        var voiceStep = GenerateVoiceStep(step);
                        voiceStep[2] = (byte)(0xF + (step.IsEndStep && step.Section.Value.Mute.Value <= 0 ? 0x10 : 0x0));
                        voiceStep[3] = (byte)(GetStepOutput_IO(project));
                        var prgOption = project.Option as NY3Option;
                        if (prgOption != null)
                        {
                            voiceStep[4] = PlaySpeedTable[prgOption.PlaySpeed.Value];
                        }
                        list.AddRange(voiceStep);
                    }
                    if (step.Section.Value.Mute.Value > 0)
                    {
                        // GetOTPFitMute may change both the mute length and the play speed before
                        // the mute record is built. No mute record is written when the option is
                        // not an NY3Option.
                        int muteLength = step.Section.Value.Mute.Value;
                        var prgOption2 = project.Option as NY3Option;
                        if (prgOption2 != null)
                        {
                            PlaySpeed playSpeed = prgOption2.PlaySpeed.Value;
                            GetOTPFitMute(ref muteLength, ref playSpeed);
                            var muteStep = GenerateMuteStep(muteLength, playSpeed);
                            muteStep[2] = (byte)(0xF + (step.IsEndStep ? 0x10 : 0x0));
                            muteStep[3] = (byte)(GetStepOutput_IO(project));
                            list.AddRange(muteStep);
                        }
                    }
                }
                // Each sentence is padded with 0xFF to a 16-byte boundary, so 40 bytes become 48;
                // after the last sentence, the whole area is padded to VOICE_ALIGNMENT.
                while (list.Count % 16 > 0)
                {
                    list.Add(255);
                }
            }
            while (list.Count % VOICE_ALIGNMENT > 0)
            {
                list.Add(255);
            }
            return list.ToArray();
        }
    }
}
