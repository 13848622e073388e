/*
 * Turns a QToneProject into bytes for a memory image. GenerateStep(project) walks every step of
 * every main-table sentence in order. For each step it records a running BinIndex and byte
 * Address, then joins the 16-byte step records built by GenerateStep(step). GenerateStartTable
 * later reads those BinIndex values to fill a big-endian sentence table and a few fixed slots, so
 * it needs step generation to have run first on the same project. GenerateOption fills a block at
 * 0x0100–0x011C with bit flags taken from the NY2Option and the per-pin NY2Pin settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    internal class NY2AAOTPGenerater : AbstractNY2PAGenerater
    {
        protected override byte[] GenerateStep(QToneProject project)
        {
            // Collects the step records. Its Count before each append is the byte offset of the
            // next record.
            var actulStepData = new List<byte>();
            int currentBinIndex = 0;
            // Flattens sentences into their steps in sentence order. The cast to NY2Sentence
            // throws InvalidCastException for a sentence of any other type.
            foreach (NY2Step step in (from sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection
                                      from step in (NY2Sentence)sentence
                                      select step))
            {
                // BinIndex counts from zero across all sentences. For example, if sentence 0 has 3
                // steps they get 0, 1 and 2, and the first step of sentence 1 gets 3.
                step.BinIndex = currentBinIndex;
                // Address is the base constant plus the bytes written so far. Since every record
                // is 16 bytes, step n lands at the base plus 16n.
                step.Address = ADDRESS_VOICE_AND_STEP + actulStepData.Count;
                actulStepData.AddRange(GenerateStep(step));
                currentBinIndex++;
            }
            // Pads with 0xFF until the length is a multiple of 32. For example, 5 steps make 80
            // bytes and get 16 fill bytes to reach 96. With no steps, 0 % 32 is 0, so the result
            // is an empty array.
            while (actulStepData.Count % 32 > 0)
            {
                actulStepData.Add(0xFF);
            }
            return actulStepData.ToArray();
        }
        protected override void GenerateStartTable(byte[] data, QToneProject project)
        {
            // Either cast can yield null, so every block below checks before using the value.
            NY2Option option = project.Option as NY2Option;
            NY2Pin pin2 = project.Pins[PinType.P1] as NY2Pin;

            // Writes one 2-byte entry per sentence, back to back, starting at
            // ADDRESS_SENTENCE_TABLE.
            int dataIndex = ADDRESS_SENTENCE_TABLE;
            foreach (NY2Sentence sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection)
            {
                // Each entry is the first step's BinIndex plus 0x0050, stored high byte first. For
                // example, BinIndex 3 gives 0x0053, written as 0x00 then 0x53.
                long addr = sentence[0].BinIndex + 0x0050;
                data[dataIndex++] = (byte)((addr >> 8) & 0xFF);
                data[dataIndex++] = (byte)(addr & 0xFF);
            }

            // The jump slot at 0x0274 is written only when alarm snooze is off and a jump sentence
            // is set (-1 means none). The index must also exist: Count >= index + 1 is the same as
            // index < Count.
            if (option != null && option.AlarmSnooze.Value == SwitchType.Off && project.Sentences.JumpSentence.Value != -1 &&
                project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= project.Sentences.JumpSentence.Value + 1)
            {                
                long addr = project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.JumpSentence.Value][0].BinIndex + 0x0050;
                data[0x0274] = (byte)((addr >> 8) & 0xFF);
                data[0x0275] = (byte)((addr >> 0) & 0xFF);
            }
            // This slot applies when P1 is an input, or when internal feedback is off with P1 as
            // its key. VoiceSelect must also not be Off, and P1's Range must be a valid sentence
            // index.
            if ((pin2 != null && pin2.IO.Value == PinIoModeType.Input) ||
                (option != null && option.InternalFeedback.Value == SwitchType.Off && option.InternalFeedback.Key.Value == PinType.P1))
            {
                if (option != null && option.VoiceSelect.Value != SwitchType.Off && pin2 != null && pin2.Range.Value != -1 &&
                    project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= pin2.Range.Value + 1)
                {
                    long addr = project.Sentences.Items[StepTableType.Main].SentenceCollection[pin2.Range.Value][0].BinIndex + 0x0050;
                    data[0x0276] = (byte)((addr >> 8) & 0xFF);
                    data[0x0277] = (byte)((addr >> 0) & 0xFF);
                }

            }
            // The power-on slot at 0x027E is written when either power-on play or alarm snooze is
            // off, with the same -1 and bounds checks as above. Any slot whose conditions fail
            // keeps whatever data already held there.
            if (option != null &&
                (option.PowerOnPlay.Value == SwitchType.Off || option.AlarmSnooze.Value == SwitchType.Off))
            {
                if (project.Sentences.POPSentence.Value != -1 &&
                    project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= project.Sentences.POPSentence.Value + 1)
                {
                    long addr = project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.POPSentence.Value][0].BinIndex + 0x0050;
                    data[0x027E] = (byte)((addr >> 8) & 0xFF);
                    data[0x027F] = (byte)((addr >> 0) & 0xFF);
                }
            }
        }
        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            NY2Option option = project.Option as NY2Option;
            // Any pin that is not an NY2Pin becomes null. The check below then skips the whole
            // block and leaves data untouched. A missing P0 or P1 key would throw
            // KeyNotFoundException on the lookups further down.
            var pinSetting = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);
            if (option == null || pinSetting.Any(pin => pin.Value == null))
            {
                return;
            }
            // Each byte is first assigned a base value and then has bits OR-ed in. The assignment
            // wipes any earlier content of that byte.
            data[0x0100] = 0xA0;
            // The low two bits hold P0's input type: Level 3, Edge 2, Loop 1, None 0. Any other
            // value leaves them clear.
            switch (pinSetting[PinType.P0].InputOption.InputType.Value)
            {
                case PinInputType.Level:
                    data[0x0100] |= 0x03;
                    break;
                case PinInputType.Edge:
                    data[0x0100] |= 0x02;
                    break;
                case PinInputType.Loop:
                    data[0x0100] |= 0x01;
                    break;
                case PinInputType.None:
                    data[0x0100] |= 0x00;
                    break;
            }
            if (option.NoiseTrigger.Value == SwitchType.Off)
            {
                data[0x0100] |= 0x04;
            }
            // Bit 0x08 is set unless internal feedback is off and keyed to P0. The P1 counterpart
            // below uses 0x10.
            if (option.InternalFeedback.Value == SwitchType.On || option.InternalFeedback.Key.Value != PinType.P0)
            {
                data[0x0100] |= 0x08;
            }
            data[0x0101] = 0x41;
            // Bit 0x02 marks P1 as an input. Bits 2–3 below use the same input-type codes as P0,
            // shifted left by two.
            if (pinSetting[PinType.P1].IO.Value == PinIoModeType.Input)
            {
                data[0x0101] |= 0x02;
            }
            switch (pinSetting[PinType.P1].InputOption.InputType.Value)
            {
                case PinInputType.Level:
                    data[0x0101] |= 0x0C;
                    break;
                case PinInputType.Edge:
                    data[0x0101] |= 0x08;
                    break;
                case PinInputType.Loop:
                    data[0x0101] |= 0x04;
                    break;
                case PinInputType.None:
                    data[0x0101] |= 0x00;
                    break;
            }
            if (option.InternalFeedback.Value == SwitchType.On || option.InternalFeedback.Key.Value != PinType.P1)
            {
                data[0x0101] |= 0x10;
            }
            // Fixed bytes that no setting changes.
            data[0x0102] = 0xEB;
            data[0x0103] = 0xF5;
            data[0x0104] = 0x02;
            // 0x0104 collects P0's power-on, trigger-mode and debounce flags. 0x0105 uses the same
            // bit positions 0x04–0x20 for P1.
            if (option.PowerOnPlay.Value == SwitchType.Off)
            {
                data[0x0104] |= 0x01;
            }
            if (pinSetting[PinType.P0].InputOption.TriggerMode.EL.Value == PinTriggerMode1.No)
            {
                data[0x0104] |= 0x04;
            }
            if (pinSetting[PinType.P0].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Low)
            {
                data[0x0104] |= 0x08;
            }
            if (pinSetting[PinType.P0].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Fix)
            {
                data[0x0104] |= 0x10;
            }
            if (pinSetting[PinType.P0].InputOption.Debounce.Value == DebounceType.No)
            {
                data[0x0104] |= 0x20;
            }
            data[0x0105] = 0x00;
            if (pinSetting[PinType.P1].InputOption.TriggerMode.EL.Value == PinTriggerMode1.No)
            {
                data[0x0105] |= 0x04;
            }
            if (pinSetting[PinType.P1].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Low)
            {
                data[0x0105] |= 0x08;
            }
            if (pinSetting[PinType.P1].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Fix)
            {
                data[0x0105] |= 0x10;
            }
            if (pinSetting[PinType.P1].InputOption.Debounce.Value == DebounceType.No)
            {
                data[0x0105] |= 0x20;
            }
            data[0x0106] = 0x00;
            data[0x0107] = 0x00;
            data[0x0108] = 0x00;
            data[0x0109] = 0x00;
            data[0x010A] = 0xC0;
            // Bit 0x04 is set only when the toggle key is P1 and at least one of toggle or edge
            // loop is off.
            if (option.ToggleOnOff.Value == SwitchType.Off || option.EdgeLoop.Value == SwitchType.Off)
            {
                if (option.ToggleOnOff.Key.Value == PinType.P1)
                {
                    data[0x010A] |= 0x04;
                }
            }
            data[0x010B] = 0x03;
            // Bit 0x04 needs both power-on play and power-on loop to be off. Each of the other
            // three switches adds its own bit when off.
            if (option.PowerOnPlay.Value == SwitchType.Off && option.PowerOnLoop.Value == SwitchType.Off)
            {
                data[0x010B] |= 0x04;
            }
            if (option.ToggleOnOff.Value == SwitchType.Off)
            {
                data[0x010B] |= 0x10;
            }
            if (option.LoopOnOff.Value == SwitchType.Off)
            {
                data[0x010B] |= 0x20;
            }
            if (option.EdgeLoop.Value == SwitchType.Off)
            {
                data[0x010B] |= 0x40;
            }
            data[0x010C] = 0x40;
            // Alarm snooze off adds 0x20 and voice select off adds 0x80, on top of the 0x40 base.
            if (option.AlarmSnooze.Value == SwitchType.Off)
            {
                data[0x010C] |= 0x20;
            }
            if (option.VoiceSelect.Value == SwitchType.Off)
            {
                data[0x010C] |= 0x80;
            }
            data[0x010D] = 0x00;
            if (pinSetting[PinType.P0].InputOption.TriggerFunction.Value == PinTriggerFunciton.On)
            {
                data[0x010D] |= 0x01;
            }
            if (option.LevelSequential.Value == SwitchType.Off)
            {
                data[0x010D] |= 0x02;
            }
            // P0's Range is shifted into bit 2 and up; for example, Range 3 adds 0x0C. Nothing
            // masks the shifted value before it is OR-ed in.
            data[0x010D] |= (byte)(pinSetting[PinType.P0].Range.Value << 2);
            data[0x010E] = 0x00;
            if (pinSetting[PinType.P0].InputOption.Reset.Value == OKYResetSwitch.Off)
            {
                data[0x010E] |= 0x02;
            }
            data[0x010F] = 0xA0;
            if (option.LVR.Value == SwitchType.On)
            {
                data[0x010F] |= 0x40;
            }
            data[0x0110] = 0xB0;
            if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.Tone1)
            {
                data[0x0110] |= 0x04;
            }
            // Bit 0x08 follows Tone1's patch setting when Tone2PatchAsTone1 is Off, and Tone2's
            // patch setting otherwise.
            if (option.Tone2PatchAsTone1.Value == SwitchType.Off ? project.Tone1Patch.PatchSetting.Value == PatchSettingType.Tone1 : project.Tone2Patch.PatchSetting.Value == PatchSettingType.Tone1)
            {
                data[0x0110] |= 0x08;
            }
            data[0x0111] = 0x00;
            // Any connect type other than D sets 0x01, and Ray also adds 0x08.
            if (pinSetting[PinType.P1].OutputOption.ConnectType.Value != ConnectType.D)
            {
                data[0x0111] |= 0x01;
            }
            if (pinSetting[PinType.P1].OutputOption.ConnectType.Value == ConnectType.Ray)
            {
                data[0x0111] |= 0x08;
            }
            // The upper bits pick the output group: O1/O2 and all switch types 0x10, O3/O4 0x20,
            // PWM1 0x50, PWM2 0x90.
            switch (pinSetting[PinType.P1].OutputOption.OutputType.Value)
            {
                case PinOutputType.O1:
                case PinOutputType.O2:
                    data[0x0111] |= 0x10;
                    break;
                case PinOutputType.O3:
                case PinOutputType.O4:
                    data[0x0111] |= 0x20;
                    break;
                case PinOutputType.PWM1:
                    data[0x0111] |= 0x50;
                    break;
                case PinOutputType.PWM2:
                    data[0x0111] |= 0x90;
                    break;
                case PinOutputType.Switch1:
                case PinOutputType.Switch2:
                case PinOutputType.Switch3:
                case PinOutputType.Switch4:
                    data[0x0111] |= 0x10;
                    break;
            }
            data[0x0112] = 0x00;
            // Switch outputs also get a one-hot bit in 0x0112: Switch1 through Switch4 map to
            // 0x01, 0x02, 0x04 and 0x08. Every other type leaves it zero.
            switch (pinSetting[PinType.P1].OutputOption.OutputType.Value)
            {
                case PinOutputType.Switch1:
                    data[0x0112] |= 0x01;
                    break;
                case PinOutputType.Switch2:
                    data[0x0112] |= 0x02;
                    break;
                case PinOutputType.Switch3:
                    data[0x0112] |= 0x04;
                    break;
                case PinOutputType.Switch4:
                    data[0x0112] |= 0x08;
                    break;
            }
            // The remaining bytes up to 0x011C are constants.
            data[0x0113] = 0x00;
            data[0x0114] = 0x00;
            data[0x0115] = 0x00;
            data[0x0116] = 0x00;
            data[0x0117] = 0x20;
            data[0x0118] = 0xFE;
            data[0x0119] = 0xF0;
            data[0x011A] = 0x82;
            data[0x011B] = 0xE0;
            data[0x011C] = 0x7F;
        }
        protected virtual byte[] GenerateStep(NY2Step step)
        {
            // Every record is 16 bytes. Bytes 9–15 are filled with 0xFF below.
            byte[] data = new byte[16];
            // The encoded length is rounded up to a multiple of 32. For example, 100 becomes 128,
            // while 0 and 64 stay as they are.
            int maxStorageSize = step.Section.Value.EncodeData_OTP.Length;
            if (maxStorageSize % 32 != 0)
            {
                maxStorageSize += 32 - maxStorageSize % 32;
            }
            // For voice sections, fixSize adds half of Mute (integer division). maxStorageSize
            // gets the same addition only when the section's Path is null or empty. For example,
            // 128 with Mute 40 gives fixSize 148, and maxStorageSize also becomes 148 when there
            // is no path.
            int fixSize = maxStorageSize;
            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                NY2VoiceSection section = step.Section.Value as NY2VoiceSection;
                if (section != null)
                {
                    fixSize += section.Mute.Value / 2;
                }
                if (section != null && string.IsNullOrEmpty(section.Path.Value))
                {
                    maxStorageSize += section.Mute.Value / 2;
                }
            }
            // Sizes are stored in 16-byte units, with any remainder dropped by the shift. The low
            // 8 bits go in one byte and the next 5 bits in the following byte, whose top three
            // bits are forced to 1. For example, 148 >> 4 = 9 gives 0x09 and 0xE0.
            data[0] = (byte)((maxStorageSize >> 4) & 0xFF);
            data[1] = (byte)(((maxStorageSize >> 12) & 0x1F) | 0xE0);
            // The section address is stored in 32-byte units. Bits 5–12 go in byte 2, and bits
            // 13–16 go in the low nibble of byte 3, with 0xF in the high nibble.
            data[2] = (byte)((step.Section.Value.Address >> 5) & 0xFF);
            data[3] = (byte)(((step.Section.Value.Address >> 13) & 0x0F) | 0xF0);
            data[4] = (byte)((fixSize >> 4) & 0xFF);
            data[5] = (byte)(((fixSize >> 12) & 0x1F) | 0xE0);
            // Byte 6 puts the end-step flag in bit 3 and the section type code in the low bits.
            // Voice steps add play speed from bit 4. Other steps place the envelope length at both
            // bit 4 and bit 6.
            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                data[6] = (byte)(
                    (step.IsEndStep ? 1 : 0) << 3 |
                    GetStepPlaySpeed(step) << 4 |
                    GetSectionType(step));
            }
            else
            {
                data[6] = (byte)(
                    (step.IsEndStep ? 1 : 0)<<3 |
                    GetStepEnvelopeLength(step) << 4 |
                    GetStepEnvelopeLength(step) << 6 |
                    GetSectionType(step));
            }
            // Keeps the low 7 bits of BinId and always sets the top bit.
            data[7] = (byte)((step.Section.Value.BinId & 0x7F) | 0x80);
            // Holds the tempo's low 5 bits, with bit 5 always set and P1's output value shifted in
            // from bit 6.
            data[8] = (byte)((GetStepPlayTempo(step) & 0x1F) | 0x20 |
                GetStepIOOutput(step, PinType.P1) << 6);
            for (byte i = 9; i < 16; i++)
            {
                data[i] = 0xFF;
            }
            return data;
        }
        /// <summary>
        /// Returns 0x00 for any non-voice section. A voice section gives 0x05 when it has EV data
        /// and a nonzero Mute, and 0x06 when it has no EV data but a nonzero Mute. In every other
        /// case, including a failed cast to NY2VoiceSection, it gives 0x04.
        /// </summary>
        protected byte GetSectionType(NY2Step step)
        {
            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                NY2VoiceSection section = step.Section.Value as NY2VoiceSection;
                if (section == null)
                {
                    return 0x04;
                }
                if (section.EncodeData_EV.Length != 0 && section.Mute.Value != 0)
                {
                    return 0x05;
                }
                if (section.EncodeData_EV.Length == 0 && section.Mute.Value != 0)
                {
                    return 0x06;
                }
                return 0x04;
            }
            return 0x00;
        }
    }
}
