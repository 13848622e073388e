/*
 * Fills parts of an OTP image byte array from a QToneProject by overriding three generation steps
 * of NY2AAOTPGenerater. GenerateStartTable writes sentence start addresses, and GenerateOption
 * packs pin and option settings into bit fields at 0x100–0x11c. GenerateStep builds a 16-byte
 * record for one step. Every sentence address written is the BinIndex of the sentence's first step
 * plus 80, stored high byte first. No state is kept between calls: each method works only on the
 * buffer or step it is given, or on the record it returns.
 */
using System;
using System.Linq;
using Quaneno.Core;
using System.IO;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    class NY2BAOTPGenerater : NY2AAOTPGenerater
    {
        /// <summary>
        /// Writes two-byte big-endian entries from ADDRESS_SENTENCE_TABLE for main-table sentences
        /// in order, then fills the fixed slots 0x274–0x27f. With no P0 NY2Pin every sentence gets
        /// an entry. Otherwise the check runs before each write, so entries go in while addr is at
        /// most base + Range*2, which gives Range+1 entries. For example, Range 2 writes at base,
        /// base+2 and base+4, then skips the rest. Range -1 writes none.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QToneProject project)
        {
            // A null option here skips the jump-sentence and power-on slots below, and also the P2
            // slot, since its inner check needs the option.
            NY2Option option = project.Option as NY2Option;

            int addr = ADDRESS_SENTENCE_TABLE;
            NY2Pin startPin = project.Pins[PinType.P0] as NY2Pin;

            foreach (NY2Sentence sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection)
            {
                if (startPin == null)
                {
                    // The value keeps only its low 16 bits. For example, BinIndex 0x1234 gives
                    // 0x1284, stored as 0x12 then 0x84.
                    long sentAddr = sentence[0].BinIndex + 80;
                    data[addr++] = (byte)((sentAddr >> 8) & 0xff);
                    data[addr++] = (byte)(sentAddr & 0xff);
                }
                else if (addr <= ADDRESS_SENTENCE_TABLE + startPin.Range.Value * 2)
                {
                    long sentAddr = sentence[0].BinIndex + 80;
                    data[addr++] = (byte)((sentAddr >> 8) & 0xff);
                    data[addr++] = (byte)(sentAddr & 0xff);
                }
            }

            if (option != null)
            {
                // -1 marks an unset jump sentence. The Count >= index+1 test is the bounds check
                // for the index lookup on the next line.
                if (option.AlarmSnooze.Value == SwitchType.Off
                    && project.Sentences.JumpSentence.Value != -1
                    && project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= project.Sentences.JumpSentence.Value + 1)
                {
                    long sentAddr = project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.JumpSentence.Value][0].BinIndex + 80;
                    data[0x274] = (byte)((sentAddr >> 8) & 0xff);
                    data[0x275] = (byte)(sentAddr & 0xff);
                }
            }

            // && binds tighter than ||. The block runs when P2 is an input, or when internal
            // feedback is Off and keyed to P2. The inner test still needs a P2 NY2Pin, because its
            // Range picks the sentence.
            startPin = project.Pins[PinType.P2] as NY2Pin;
            if (startPin != null && startPin.IO.Value == PinIoModeType.Input
                || option != null && option.InternalFeedback.Value == SwitchType.Off && option.InternalFeedback.Key.Value == PinType.P2)
            {
                // Unlike the P1 slot below, this slot also needs VoiceSelect not to be Off.
                if (option != null && option.VoiceSelect.Value != SwitchType.Off
                    && startPin != null
                    && startPin.Range.Value != -1 && project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= startPin.Range.Value + 1)
                {
                    long sentAddr = project.Sentences.Items[StepTableType.Main].SentenceCollection[startPin.Range.Value][0].BinIndex + 80;
                    data[0x278] = (byte)((sentAddr >> 8) & 0xff);
                    data[0x279] = (byte)(sentAddr & 0xff);
                }
            }

            // Same pattern as the P2 block, writing the P1 trigger sentence into 0x276/0x277 with
            // no VoiceSelect condition.
            startPin = project.Pins[PinType.P1] as NY2Pin;
            if (startPin != null && startPin.IO.Value == PinIoModeType.Input
                || option != null && option.InternalFeedback.Value == SwitchType.Off && option.InternalFeedback.Key.Value == PinType.P1)
            {
                if (startPin != null
                    && startPin.Range.Value != -1 && project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= startPin.Range.Value + 1)
                {
                    long sentAddr = project.Sentences.Items[StepTableType.Main].SentenceCollection[startPin.Range.Value][0].BinIndex + 80;
                    data[0x276] = (byte)((sentAddr >> 8) & 0xff);
                    data[0x277] = (byte)(sentAddr & 0xff);
                }
            }

            if (option != null)
            {
                // The power-on sentence goes into 0x27e/0x27f when either PowerOnPlay or
                // AlarmSnooze is Off, as long as its index is set and in range.
                if (option.PowerOnPlay.Value == SwitchType.Off
                    || option.AlarmSnooze.Value == SwitchType.Off)
                {
                    if (project.Sentences.POPSentence.Value != -1 && project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= project.Sentences.POPSentence.Value + 1)
                    {
                        long sentAddr = project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.POPSentence.Value][0].BinIndex + 80;
                        data[0x27e] = (byte)((sentAddr >> 8) & 0xff);
                        data[0x27f] = (byte)(sentAddr & 0xff);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites option bytes 0x100–0x11c. Each byte is first set to a base value and then has
        /// bits ORed in. If the option is not an NY2Option, or any pin is not an NY2Pin, it returns
        /// before writing anything, so the buffer keeps its prior contents.
        /// </summary>
        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            NY2Option nyOption = project.Option as NY2Option;
            // Pins that are not NY2Pin become null values here, and the Any check below catches
            // them.
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);

            if (nyOption == null
                || pins.Any(pin => pin.Value == null))
            {
                return;
            }

            {
                // Bits 0–1 hold the P0 input type: Diode 3, Pull_down 2, Pull_up 1, and 0 for NONE
                // or any other value. Bit 2 is set when NoiseTrigger is Off. Bit 3 is cleared only
                // when internal feedback is not On and its key is P0.
                data[0x100] = 0xa0;

                switch (pins[PinType.P0].InputOption.InputType.Value)
                {
                    case PinInputType.Diode:
                        data[0x100] |= 3;
                        break;

                    case PinInputType.Pull_down:
                        data[0x100] |= 2;
                        break;

                    case PinInputType.Pull_up:
                        data[0x100] |= 1;
                        break;

                    default:
                    case PinInputType.NONE:
                        data[0x100] |= 0;
                        break;
                }

                if (nyOption.NoiseTrigger.Value == SwitchType.Off)
                {
                    data[0x100] |= 1 << 2;
                }

                if (nyOption.InternalFeedback.Value == SwitchType.On
                    || nyOption.InternalFeedback.Key.Value != PinType.P0)
                {
                    data[0x100] |= 1 << 3;
                }
            }

            {
                // Bit 0 is always set. Bit 1 is set if P1 is an input, bits 2–3 hold the P1 input
                // type, and bit 4 is the P1 feedback flag. Bit 5 is set if P2 is an input, and
                // bits 6–7 hold the P2 input type. Example: P1 a Pull_up input, P2 a Diode
                // non-input and feedback On gives 1|2|4|0x10|0xC0 = 0xD7.
                data[0x101] = 1;

                if (pins[PinType.P1].IO.Value == PinIoModeType.Input)
                {
                    data[0x101] |= 1 << 1;
                }

                switch (pins[PinType.P1].InputOption.InputType.Value)
                {
                    case PinInputType.Diode:
                        data[0x101] |= 3 << 2;
                        break;

                    case PinInputType.Pull_down:
                        data[0x101] |= 2 << 2;
                        break;

                    case PinInputType.Pull_up:
                        data[0x101] |= 1 << 2;
                        break;

                    default:
                    case PinInputType.NONE:
                        data[0x101] |= 0;
                        break;
                }

                if (nyOption.InternalFeedback.Value == SwitchType.On
                    || nyOption.InternalFeedback.Key.Value != PinType.P1)
                {
                    data[0x101] |= 1 << 4;
                }

                if (pins[PinType.P2].IO.Value == PinIoModeType.Input)
                {
                    data[0x101] |= 1 << 5;
                }

                switch (pins[PinType.P2].InputOption.InputType.Value)
                {
                    case PinInputType.Diode:
                        data[0x101] |= 3 << 6;
                        break;

                    case PinInputType.Pull_down:
                        data[0x101] |= 2 << 6;
                        break;

                    case PinInputType.Pull_up:
                        data[0x101] |= 1 << 6;
                        break;

                    default:
                    case PinInputType.NONE:
                        data[0x101] |= 0;
                        break;
                }
            }

            {
                // The base value is 0xEA. Bit 0 follows the same feedback rule as above, applied
                // to P2.
                data[0x102] = 14 << 4 | 10;

                if (nyOption.InternalFeedback.Value == SwitchType.On
                    || nyOption.InternalFeedback.Key.Value != PinType.P2)
                {
                    data[0x102] |= 1;
                }
            }

            {
                // A constant 0xF5.
                data[0x103] = 15 << 4 | 5;
            }

            {
                // Bit 1 is always set, and bit 0 is set when PowerOnPlay is Off. Bits 2–5 hold the
                // P0 edge, high, rising and debounce flags.
                data[0x104] = (byte)(2 | (nyOption.PowerOnPlay.Value == SwitchType.Off ? 1 : 0));

                if (pins[PinType.P0].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
                {
                    data[0x104] |= 1 << 2;
                }

                if (pins[PinType.P0].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
                {
                    data[0x104] |= 1 << 3;
                }

                if (pins[PinType.P0].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rising)
                {
                    data[0x104] |= 1 << 4;
                }

                if (pins[PinType.P0].InputOption.Debounce.Value == DebounceType.Debounce)
                {
                    data[0x104] |= 1 << 5;
                }
            }

            {
                // Bits 2–5 hold the same four flags for P1. P2's edge and high flags take bits
                // 6–7, so its rising and debounce flags move into the next byte.
                data[0x105] = 0;

                if (pins[PinType.P1].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
                {
                    data[0x105] |= 1 << 2;
                }

                if (pins[PinType.P1].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
                {
                    data[0x105] |= 1 << 3;
                }

                if (pins[PinType.P1].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rising)
                {
                    data[0x105] |= 1 << 4;
                }

                if (pins[PinType.P1].InputOption.Debounce.Value == DebounceType.Debounce)
                {
                    data[0x105] |= 1 << 5;
                }

                if (pins[PinType.P2].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
                {
                    data[0x105] |= 1 << 6;
                }

                if (pins[PinType.P2].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
                {
                    data[0x105] |= 1 << 7;
                }
            }

            {
                data[0x106] = 0;

                if (pins[PinType.P2].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rising)
                {
                    data[0x106] |= 1 << 0;
                }

                if (pins[PinType.P2].InputOption.Debounce.Value == DebounceType.Debounce)
                {
                    data[0x106] |= 1 << 1;
                }
            }

            {
                // Bytes 0x107 through 0x109 are cleared to zero.
                data[0x107] = 0;
            }

            {
                data[0x108] = 0;
            }

            {
                data[0x109] = 0;
            }

            {
                // The base value is 0xC0. When ToggleOnOff or EdgeLoop is Off, bit 2 marks the
                // toggle key as P1 and bit 3 marks it as P2. Any other key adds nothing.
                data[0x10a] = 3 << 6;

                if (nyOption.ToggleOnOff.Value == SwitchType.Off
                    || nyOption.EdgeLoop.Value == SwitchType.Off)
                {
                    switch (nyOption.ToggleOnOff.Key.Value)
                    {
                        case PinType.P1:
                            data[0x10a] |= 1 << 2;
                            break;

                        case PinType.P2:
                            data[0x10a] |= 1 << 3;
                            break;
                    }
                }
            }

            {
                // The base value is 3. Bit 2 is set when PowerOnPlay and PowerOnLoop are both Off.
                // Bits 4, 5 and 6 are set when ToggleOnOff, LoopOnOff and EdgeLoop, respectively,
                // are Off.
                data[0x10b] = 3;

                if (nyOption.PowerOnPlay.Value == SwitchType.Off
                    && nyOption.PowerOnLoop.Value == SwitchType.Off)
                {
                    data[0x10b] |= 1 << 2;
                }

                if (nyOption.ToggleOnOff.Value == SwitchType.Off)
                {
                    data[0x10b] |= 1 << 4;
                }

                if (nyOption.LoopOnOff.Value == SwitchType.Off)
                {
                    data[0x10b] |= 1 << 5;
                }

                if (nyOption.EdgeLoop.Value == SwitchType.Off)
                {
                    data[0x10b] |= 1 << 6;
                }
            }

            {
                // Bit 5 is set when AlarmSnooze is Off, and bit 7 is set when VoiceSelect is Off.
                data[0x10c] = 0;

                if (nyOption.AlarmSnooze.Value == SwitchType.Off)
                {
                    data[0x10c] |= 1 << 5;
                }

                if (nyOption.VoiceSelect.Value == SwitchType.Off)
                {
                    data[0x10c] |= 1 << 7;
                }
            }

            {
                data[0x10d] = 0;

                if (pins[PinType.P0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Edge)
                {
                    data[0x10d] |= 1 << 0;
                }

                if (nyOption.LevelSequential.Value == SwitchType.Off)
                {
                    data[0x10d] |= 1 << 1;
                }

                // The P0 range is shifted into bits 2 and up, and the byte cast keeps only the low
                // 8 bits. For example, Range 3 adds 0x0C, while Range -1 becomes 0xFC and sets
                // bits 2–7.
                data[0x10d] |= (byte)(pins[PinType.P0].Range.Value << 2);
            }

            {
                // Only bit 1 is used, and it is set when the P0 reset switch is Off.
                data[0x10e] = 0;

                if (pins[PinType.P0].InputOption.Reset.Value == OKYResetSwitch.Off)
                {
                    data[0x10e] |= 1 << 1;
                }
            }

            {
                // The base value is 0xA0, which becomes 0xE0 when LVR is On.
                data[0x10f] = 5 << 5;

                if (nyOption.LVR.Value == SwitchType.On)
                {
                    data[0x10f] |= 1 << 6;
                }
            }

            {
                // The base value is 0x30, and bit 2 is set when Tone1Patch is P1P2. For bit 3, the
                // code tests Tone1Patch when Tone2PatchAsTone1 is Off and Tone2Patch otherwise.
                data[0x110] = 3 << 4;

                if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.P1P2)
                {
                    data[0x110] |= 1 << 2;
                }

                if (nyOption.Tone2PatchAsTone1.Value == SwitchType.Off ? project.Tone1Patch.PatchSetting.Value == PatchSettingType.P1P2 : project.Tone2Patch.PatchSetting.Value == PatchSettingType.P1P2)
                {
                    data[0x110] |= 1 << 3;
                }
            }

            {
                // Bit 0 is set when both P1 and P2 have a connect type, and bit 3 when P1 is
                // DoubleTone. The high nibble holds a P1 output code: 1 for active low/high and
                // the four motor PWM types, 2 for push-pull PWM or open drain, 5 for DA11, and 9
                // for DA12. For example, DA12 alone gives 0x90.
                data[0x111] = 0;

                if (pins[PinType.P1].OutputOption.ConnectType.Value != ConnectType.None
                    && pins[PinType.P2].OutputOption.ConnectType.Value != ConnectType.None)
                {
                    data[0x111] |= 1 << 0;
                }

                if (pins[PinType.P1].OutputOption.ConnectType.Value == ConnectType.DoubleTone)
                {
                    data[0x111] |= 1 << 3;
                }

                switch (pins[PinType.P1].OutputOption.OutputType.Value)
                {
                    case PinOutputType.Active_low:
                    case PinOutputType.Active_high:
                        data[0x111] |= 1 << 4;
                        break;

                    case PinOutputType.Push_pull_pwm:
                    case PinOutputType.Open_drain:
                        data[0x111] |= 2 << 4;
                        break;

                    case PinOutputType.DA11:
                        data[0x111] |= 5 << 4;
                        break;

                    case PinOutputType.DA12:
                        data[0x111] |= 9 << 4;
                        break;

                    case PinOutputType.Push_pull_PWM_RUN_FORWARD:
                    case PinOutputType.Push_pull_PWM_RUN_BACKWARD:
                    case PinOutputType.Push_pull_PWM_BRAKE:
                    case PinOutputType.Push_pull_PWM_STOP:
                        data[0x111] |= 1 << 4;
                        break;
                }
            }

            {
                // Bits 0–3 hold one flag for each P1 motor PWM mode, and bit 6 is set when P2 is
                // DoubleTone. Bit 7 is set for every listed P2 output type, which excludes
                // Push_pull_pwm and Open_drain.
                data[0x112] = 0;

                switch (pins[PinType.P1].OutputOption.OutputType.Value)
                {
                    case PinOutputType.Push_pull_PWM_RUN_FORWARD:
                        data[0x112] |= 1 << 0;
                        break;

                    case PinOutputType.Push_pull_PWM_RUN_BACKWARD:
                        data[0x112] |= 1 << 1;
                        break;

                    case PinOutputType.Push_pull_PWM_BRAKE:
                        data[0x112] |= 1 << 2;
                        break;

                    case PinOutputType.Push_pull_PWM_STOP:
                        data[0x112] |= 1 << 3;
                        break;
                }

                if (pins[PinType.P2].OutputOption.ConnectType.Value == ConnectType.DoubleTone)
                {
                    data[0x112] |= 1 << 6;
                }

                switch (pins[PinType.P2].OutputOption.OutputType.Value)
                {
                    case PinOutputType.Active_low:
                    case PinOutputType.Active_high:
                    case PinOutputType.DA11:
                    case PinOutputType.DA12:
                    case PinOutputType.Push_pull_PWM_RUN_FORWARD:
                    case PinOutputType.Push_pull_PWM_RUN_BACKWARD:
                    case PinOutputType.Push_pull_PWM_BRAKE:
                    case PinOutputType.Push_pull_PWM_STOP:
                        data[0x112] |= 1 << 7;
                        break;
                }
            }

            {
                // Bits 0–6 form a one-hot code for the P2 output type. Push_pull_pwm and
                // Open_drain share bit 0, and an unlisted type leaves the byte at zero.
                data[0x113] = 0;

                switch (pins[PinType.P2].OutputOption.OutputType.Value)
                {
                    case PinOutputType.Push_pull_pwm:
                    case PinOutputType.Open_drain:
                        data[0x113] |= 1 << 0;
                        break;

                    case PinOutputType.DA11:
                        data[0x113] |= 1 << 1;
                        break;

                    case PinOutputType.DA12:
                        data[0x113] |= 1 << 2;
                        break;

                    case PinOutputType.Push_pull_PWM_RUN_FORWARD:
                        data[0x113] |= 1 << 3;
                        break;

                    case PinOutputType.Push_pull_PWM_RUN_BACKWARD:
                        data[0x113] |= 1 << 4;
                        break;

                    case PinOutputType.Push_pull_PWM_BRAKE:
                        data[0x113] |= 1 << 5;
                        break;

                    case PinOutputType.Push_pull_PWM_STOP:
                        data[0x113] |= 1 << 6;
                        break;
                }
            }

            {
                // Bytes 0x114 through 0x116 are cleared to zero.
                data[0x114] = 0;
            }

            {
                data[0x115] = 0;
            }

            {
                data[0x116] = 0;
            }

            {
                // The remaining bytes are constants: 0x70, 0xFE, 0xF0, 0x82, 0xE0 and 0x7F.
                data[0x117] = 7 << 4;
            }

            {
                data[0x118] = 15 << 4 | 14;
            }

            {
                data[0x119] = 15 << 4;
            }

            {
                data[0x11a] = 8 << 4 | 2;
            }

            {
                data[0x11b] = 7 << 5;
            }

            {
                data[0x11c] = 127;
            }
        }

        /// <summary>
        /// Returns a new 16-byte record for one step. It holds the play length, the section
        /// address, the length including mute, the flags, the image id, tempo and IO outputs, and
        /// trailing 0xFF bytes.
        /// </summary>
        protected override byte[] GenerateStep(NY2Step step)
        {
            byte[] data = new byte[16];

            // Rounds the encoded length up to a multiple of 0x20. For example, 0x45 becomes 0x60,
            // and 0x40 stays 0x40.
            int lengthAddress = step.Section.Value.EncodeData_OTP.Length;
            if (lengthAddress % 0x20 != 0)
            {
                lengthAddress += (0x20 - lengthAddress % 0x20);
            }

            // The mute length is the padded length plus half the voice section's Mute value, using
            // integer division. For a section with no sound path, the play length gets the same
            // addition. Example: 0x60 with Mute 40 gives 0x74.
            int lengthMute = lengthAddress;

            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                NY2VoiceSection voiceSection = (step.Section.Value as NY2VoiceSection);
                if (voiceSection != null)
                {
                    lengthMute += voiceSection.Mute.Value / 2;
                }
                if (voiceSection != null && string.IsNullOrEmpty(voiceSection.Path.Value))
                {   // Mute only
                    lengthAddress += voiceSection.Mute.Value / 2;
                }
            }

            // Byte 0 takes bits 4–11 of the length, and byte 1 takes bits 12–16 with its top three
            // bits forced to 1. Bits 0–3 are dropped, so 0x74 is stored as 0x07 and 0xE0.
            data[0x0] = (byte)((lengthAddress >> 4 /*# of 32*/) & 0xff);          // 12 bits
            data[0x1] = (byte)(((lengthAddress >> 12) & 0x1f) | (0x7 << 5));  // 5 bits

            // Address bits 0–4 are dropped. Bits 5–12 go to byte 2, and bits 13–16 go to the low
            // nibble of byte 3, whose high nibble is 0xF.
            data[0x2] = (byte)((step.Section.Value.Address >> 5 /*32*/) & 0xff);        // 12 bits
            data[0x3] = (byte)(((step.Section.Value.Address >> 13) & 0xf) | (0xf << 4));   // 4 bits

            data[0x4] = (byte)((lengthMute >> 4 /*# of 32*/) & 0xff); // 12 bits
            data[0x5] = (byte)(((lengthMute >> 12) & 0x1f) | (0x7 << 5)); // 5 bits

            // Byte 6 has the end flag at bit 3 and the section type ORed into the low bits. A
            // voice step also gets a speed code from bit 4 up. Other steps get the same envelope
            // value placed at both bit 4 and bit 6.
            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                data[0x6] = (byte)(((step.IsEndStep ? 1 : 0) << 3)         // IsEndStep
                                    | (GetStepPlaySpeed(step) << 4)        // 00 : original, 01 : 2/3 speed, 10 : 3/4 speed 11 : 2X speed
                                    | (GetSectionType(step)));      // section type Voice
            }
            else
            {
                data[0x6] = (byte)(((step.IsEndStep ? 1 : 0) << 3)          // IsEndStep
                                    | (GetStepEnvelopeLength(step) << 4)    // 00 : 2 / 5 ms, 01 : 44 /105 ms, 10 : 175 / 420 ms, 11 : 700/ 1400 ms
                                    | (GetStepEnvelopeLength(step) << 6)    // 00 : 2 / 5 ms, 01 : 44 /105 ms, 10 : 175 / 420 ms, 11 : 700/ 1400 ms
                                    | (GetSectionType(step)));     // section type
            }

            // Keeps the low 7 bits of BinId and always sets bit 7.
            data[0x7] = (byte)((step.Section.Value.BinId & 0x7f) | 0x80);                    // binary image count

            // Byte 8 holds the tempo in bits 0–4 with bit 5 set, and the P1 output from bit 6 up.
            // Byte 9 is 0xFC with the P2 output ORed into its low bits.
            data[0x8] = (byte)((GetStepPlayTempo(step) & 0x1f) | 0x20    // tempo for voice step
                                | (GetStepIOOutput(step, PinType.P1) << 6));  // IO output 1, IO output 2
            data[0x9] = (byte)(0xfc | GetStepIOOutput(step, PinType.P2));    // IO output 3

            // reserved all 1
            for (byte i = 0xa; i < 0x10; i++)
            {
                data[i] = 0xff;
            }

            return data;
        }
    }
}
