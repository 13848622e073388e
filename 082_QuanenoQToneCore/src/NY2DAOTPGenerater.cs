/*
 * Builds the NY2D form of the OTP image on top of the NY2A generator by overriding three of its
 * steps. The start table writes a two-byte address for each main sentence and may repeat the first
 * sentence's address at fixed slots. The option block sets bytes 256 to 284 from project options
 * and the pin B settings. Each step becomes a 16-byte record. Addresses are written high byte
 * first at fixed indexes in the caller's buffer.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QTone.Core
{
    internal class NY2DAOTPGenerater : NY2AAOTPGenerater
    {
        protected override void GenerateStartTable(byte[] data, QToneProject project)
        {
            var programOption = project.Option as NY2Option;
            var outputPin4 = project.Pins[PinType.B] as NY2Pin;

            int idx = ADDRESS_SENTENCE_TABLE;

            foreach (NY2Sentence sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection)
            {
                // Each address is the first step's BinIndex plus 0x50, stored high byte first with
                // only the low 16 bits kept. For example, BinIndex 0x123 gives 0x173, written as
                // 0x01 then 0x73.
                uint address = (uint)(sentence[0].BinIndex + 0x50);
                data[idx++] = (byte)((address >> 8) & 0xFF);
                data[idx++] = (byte)((address >> 0) & 0xFF);
            }

            // && binds tighter than ||, so this is true when pin B is an output or internal
            // feedback is off. Both branches read the first step of the first main sentence, so
            // one must exist.
            if (outputPin4 != null && outputPin4.IO.Value == PinIoModeType.Output
                || programOption != null && programOption.InternalFeedback.Value == SwitchType.Off)
            {
                uint address = (uint)(project.Sentences.Items[StepTableType.Main].SentenceCollection[0][0].BinIndex + 0x50);
                data[630] = (byte)((address >> 8) & 0xFF);
                data[631] = (byte)((address >> 0) & 0xFF);
            }

            if (programOption != null && programOption.PowerOnPlay.Value == SwitchType.Off)
            {
                uint address = (uint)(project.Sentences.Items[StepTableType.Main].SentenceCollection[0][0].BinIndex + 0x50);
                data[638] = (byte)((address >> 8) & 0xFF);
                data[639] = (byte)((address >> 0) & 0xFF);
            }
        }

        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            var programOption = project.Option as NY2Option;
            var outputPin = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);

            // If the option is not an NY2Option or any pin is not an NY2Pin, nothing is written
            // and the block keeps its prior contents. Pin B must be among the pins, or the lookups
            // below throw.
            if (programOption == null || outputPin.Any(pin => pin.Value == null)) { return; }

            data[256] = 0xa9;

            // Each byte gets its base value first, so earlier buffer contents never leak into the
            // flags. Example: pin B as output with pull-up and internal feedback on gives 0x41 |
            // 0x02 | 0x04 | 0x10 = 0x57.
            data[257] = 0x41;
            if (outputPin[PinType.B].IO.Value == PinIoModeType.Output)
            {
                data[257] |= 0x02;
            }

            switch (outputPin[PinType.B].InputOption.InputType.Value)
            {
                case PinInputType.Deactive:
                    data[257] |= 0x08;
                    break;
                case PinInputType.Pull_Down:
                    data[257] |= 0x0C;
                    break;
                case PinInputType.Pull_Up:
                    data[257] |= 0x04;
                    break;
                case PinInputType.No_Pull:
                    data[257] |= 0x00;
                    break;
            }

            if (programOption.InternalFeedback.Value == SwitchType.On)
            {
                data[257] |= 0x10;
            }

            data[258] = 0xEB;

            data[259] = 0xF5;

            data[260] = 0x02;

            if (programOption.PowerOnPlay.Value == SwitchType.Off)
            {
                data[260] |= 0x01;
            }

            data[261] = 0x00;

            if (outputPin[PinType.B].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Negative_Edge)
            {
                data[261] |= 0x04;
            }

            if (outputPin[PinType.B].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Negative_Edge)
            {
                data[261] |= 0x08;
            }

            if (outputPin[PinType.B].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Edge)
            {
                data[261] |= 0x10;
            }

            if (outputPin[PinType.B].InputOption.Debounce.Value == DebounceType.Mode2)
            {
                data[261] |= 0x20;
            }

            data[262] = 0x00;
            data[263] = 0x00;
            data[264] = 0x00;
            data[265] = 0x00;
            data[266] = 0xC0;
            data[267] = 0x03;

            // Bit 0x04 is set only when power-on play and power-on loop are both off.
            if (programOption.PowerOnPlay.Value == SwitchType.Off
                && programOption.PowerOnLoop.Value == SwitchType.Off)
            {
                data[267] |= 0x04;
            }

            data[268] = 0x40;

            data[269] = 0x00;

            data[270] = 0x00;

            data[271] = 0xA0;

            if (programOption.LVR.Value == SwitchType.On)
            {
                data[271] |= 0x40;
            }

            data[272] = 0x73;

            if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.Internal_Positive)
            {
                data[272] |= 0x04;
            }

            // With Tone2PatchAsTone1 off this tests the Tone1 patch; otherwise it tests the Tone2
            // patch.
            if (programOption.Tone2PatchAsTone1.Value == SwitchType.Off ?
                project.Tone1Patch.PatchSetting.Value == PatchSettingType.Internal_Positive :
                project.Tone2Patch.PatchSetting.Value == PatchSettingType.Internal_Positive)
            {
                data[272] |= 0x08;
            }
            data[273] = 0x00;

            // Any connect type other than CMOS sets 0x01, and Open_Drain_MT adds 0x08, so
            // Open_Drain_MT yields 0x09 before the output-type bits are added.
            if (outputPin[PinType.B].OutputOption.ConnectType.Value != ConnectType.CMOS)
            {
                data[273] |= 0x01;
            }

            if (outputPin[PinType.B].OutputOption.ConnectType.Value == ConnectType.Open_Drain_MT)
            {
                data[273] |= 0x08;
            }

            // Output types not listed add no bits. Example: Open_Drain_MT with Pulse_P gives 0x01
            // | 0x08 | 0x50 = 0x59.
            switch (outputPin[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.Latch:
                case PinOutputType.Latch_L:
                    data[273] |= 0x10;
                    break;
                case PinOutputType.Pulse:
                case PinOutputType.Pulse_L:
                    data[273] |= 0x20;
                    break;
                case PinOutputType.Pulse_P:
                    data[273] |= 0x50;
                    break;
                case PinOutputType.LED_Scanning:
                    data[273] |= 0x90;
                    break;
                case PinOutputType.Modulation_Toggle:
                case PinOutputType.Modulation_Level:
                case PinOutputType.Modulation_Period:
                case PinOutputType.Modulation_Volume:
                    data[273] |= 0x10;
                    break;
            }

            data[274] = 0x00;
            // Each modulation kind gets its own bit here; all other output types leave the byte at
            // 0.
            switch (outputPin[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.Modulation_Toggle:
                    data[274] |= 0x01;
                    break;
                case PinOutputType.Modulation_Level:
                    data[274] |= 0x02;
                    break;
                case PinOutputType.Modulation_Period:
                    data[274] |= 0x04;
                    break;
                case PinOutputType.Modulation_Volume:
                    data[274] |= 0x08;
                    break;
            }

            data[275] = 0x00;
            data[276] = 0x00;
            data[277] = 0x00;
            data[278] = 0x00;
            data[279] = 0x20;
            data[280] = 0xfc;

            // Uses the same CMOS test as byte 273, here setting 0x02.
            if (outputPin[PinType.B].OutputOption.ConnectType.Value != ConnectType.CMOS)
            {
                data[280] |= 0x02;
            }

            data[281] = 0xF0;
            data[282] = 0x82;
            data[283] = 0xE0;

            data[284] = 0x47;
        }

        protected override byte[] GenerateStep(NY2Step step)
        {
            // Record layout: bytes 0 to 1 and 4 to 5 hold STOP >> 4 = 0x1FFF and come out as 0xFF.
            // Byte 6 has the end-step flag at bit 3 and the envelope length at both bit 4 and bit
            // 6; a length of 1 on an end step gives 0x58. Byte 7 keeps the BinId's low 7 bits with
            // bit 7 set. Byte 8 keeps the low 5 tempo bits with bit 5 set and pin B's output value
            // from bit 6. Bytes 9 to 15 are 0xFF.
            const int STOP = 0x1FFF0;
            byte[] stepData = new byte[16];

            /* byte 0..1 */
            stepData[0] = (byte)((STOP >> 4) & 0xFF);
            stepData[1] = (byte)(((STOP >> 12) & 0x1F) | 0xE0);

            /* byte 2..3 */
            stepData[2] = (byte)((step.Section.Value.Address >> 5) & 0xFF);
            // The section address loses its low 5 bits: byte 2 holds bits 5 to 12, and byte 3
            // holds bits 13 to 16 under a fixed 0xF0. Example: 0x12340 gives 0x1A and 0xF9.
            stepData[3] = (byte)(((step.Section.Value.Address >> 13) & 0xF) | 0xF0);

            /* byte 4..5 */
            stepData[4] = (byte)((STOP >> 4) & 0xFF);
            stepData[5] = (byte)(((STOP >> 12) & 0x1F) | 0xE0);

            /* byte 6 */
            stepData[6] = (byte)((step.IsEndStep ? 0x1 : 0x0) << 3 | GetStepEnvelopeLength(step) << 4 | GetStepEnvelopeLength(step) << 6);

            /* byte 7 */
            stepData[7] = (byte)((step.Section.Value.BinId & 0x7F) | 0x80);

            /* byte 8 */
            stepData[8] = (byte)((GetStepPlayTempo(step) & 0x1F) | 0x20 | (GetStepIOOutput(step, PinType.B) << 6));

            /* byte 9..15 */
            for (byte i = 9; i < 16; i++)
            {
                stepData[i] = 0xFF;
            }

            return stepData;
        }
    }
}
