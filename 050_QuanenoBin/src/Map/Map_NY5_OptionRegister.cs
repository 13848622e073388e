/*
 * Defines the chip-wide NY5 options as one BaseOptionRegister whose constructor adds one
 * Register<T> per OptionItem. Each entry ties a code-to-value map and a default to an address,
 * start bit and bit count. Several entries share an address and split its bits, notably 64 and 65
 * for channel settings and 68 for the IR options. These addresses lie above 32 to 63, the range
 * the NY5 pin map gives to individual pins.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_OptionRegister : Quaneno.Bin.Core.BaseOptionRegister
    {
        internal Map_NY5_OptionRegister()
        {
            // A single bit at address 31 chooses between the two voltage values, and code 0 is
            // also the default.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>()
            {
                { 0, VoltageType.V30 },
                { 1, VoltageType.V45 }
            }, 31, 0, 1);

            // Unlike the per-pin PWM switch in the IxbeZo map, this is one chip-wide choice
            // between two PWMTypes, held in bit 7 of address 66.
            this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal, new Dictionary<int, PWMTypes>()
            {
                { 0, PWMTypes.Normal },
                { 1, PWMTypes.Large }
            }, 66, 7, 1);

            // Five bits starting at bit 0 give codes 0 to 31, and all 32 are listed, so every
            // field value decodes. The default K3846 is the value for code 25.
            this[OptionItem.IrFrequency] = new Register<IrFrequencyType>(IrFrequencyType.K3846, new Dictionary<int, IrFrequencyType>()
            {
                { 0, IrFrequencyType.K100000 },
                { 1, IrFrequencyType.K50000 },
                { 2, IrFrequencyType.K33333 },
                { 3, IrFrequencyType.K25000 },
                { 4, IrFrequencyType.K20000 },
                { 5, IrFrequencyType.K16667 },
                { 6, IrFrequencyType.K14286 },
                { 7, IrFrequencyType.K12500 },
                { 8, IrFrequencyType.K11111 },
                { 9, IrFrequencyType.K10000 },
                { 10, IrFrequencyType.K9091 },
                { 11, IrFrequencyType.K8333 },
                { 12, IrFrequencyType.K7692 },
                { 13, IrFrequencyType.K7143 },
                { 14, IrFrequencyType.K6667 },
                { 15, IrFrequencyType.K6250 },
                { 16, IrFrequencyType.K5882 },
                { 17, IrFrequencyType.K5556 },
                { 18, IrFrequencyType.K5263 },
                { 19, IrFrequencyType.K5000 },
                { 20, IrFrequencyType.K4762 },
                { 21, IrFrequencyType.K4546 },
                { 22, IrFrequencyType.K4348 },
                { 23, IrFrequencyType.K4167 },
                { 24, IrFrequencyType.K4000 },
                { 25, IrFrequencyType.K3846 },
                { 26, IrFrequencyType.K3704 },
                { 27, IrFrequencyType.K3571 },
                { 28, IrFrequencyType.K3448 },
                { 29, IrFrequencyType.K3333 },
                { 30, IrFrequencyType.K3226 },
                { 31, IrFrequencyType.K3125 }
            }, 68, 0, 5);

            // Address 68 is shared: bits 0-4 hold the frequency, bit 5 the carry level, and bit 8
            // the resistor strength below. The default High is code 1.
            this[OptionItem.IrCarry] = new Register<IrCarryType>(IrCarryType.High, new Dictionary<int, IrCarryType>()
            {
                { 0, IrCarryType.Low },
                { 1, IrCarryType.High }
            }, 68, 5, 1);

            this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(PullHighResistorType.Weak, new Dictionary<int, PullHighResistorType>()
            {
                { 0, PullHighResistorType.Weak },
                { 1, PullHighResistorType.Strong }
            }, 68, 8, 1);

            // Reads all eight bits at address 72 as one code, yet only 1 (Disabled) and 5
            // (Enabled) appear in the map. Any other value of that field has no entry.
            this[OptionItem.PauseResume] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 1, SwitchType.Disabled },
                { 5, SwitchType.Enabled }
            }, 72, 0, 8);

            // One bit at address 69, bit 2, picks between the two clock values.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M1, new Dictionary<int, OscillatorClockType>()
            {
                { 0, OscillatorClockType.M1 },
                { 1, OscillatorClockType.M2 }
            }, 69, 2, 1);

            // The codes act as flags: 1 Tone, 2 Voice and 4 Midi, with sums naming the
            // combinations. For example, 6 = 4 + 2 is Midi_Voice and 7 is all three. Code 0 has no
            // entry. Mode 0 uses bits 1-3 of address 64.
            this[OptionItem.ChannelMode0] = new Register<ChannelModeType>(ChannelModeType.Tone, new Dictionary<int, ChannelModeType>()
            {
                { 1, ChannelModeType.Tone },
                { 2, ChannelModeType.Voice },
                { 3, ChannelModeType.Voice_Tone },
                { 4, ChannelModeType.Midi },
                { 5, ChannelModeType.Midi_Tone },
                { 6, ChannelModeType.Midi_Voice },
                { 7, ChannelModeType.Midi_Voice_Tone }
            }, 64, 1, 3);
            // Sits at bit 4, between mode 0 and mode 1 on address 64. No enable switch is defined
            // for channel 0, and no item reads bit 0 of this address.
            this[OptionItem.Channel1] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            }, 64, 4, 1);
            this[OptionItem.ChannelMode1] = new Register<ChannelModeType>(ChannelModeType.Tone, new Dictionary<int, ChannelModeType>()
            {
                { 1, ChannelModeType.Tone },
                { 2, ChannelModeType.Voice },
                { 3, ChannelModeType.Voice_Tone },
                { 4, ChannelModeType.Midi },
                { 5, ChannelModeType.Midi_Tone },
                { 6, ChannelModeType.Midi_Voice },
                { 7, ChannelModeType.Midi_Voice_Tone }
            }, 64, 5, 3);

            // Address 65 repeats the layout of 64 one bit lower. Bit 0 enables channel 2, bits 1-3
            // hold mode 2, bit 4 enables channel 3 and bits 5-7 hold mode 3, so all eight bits are
            // used.
            this[OptionItem.Channel2] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            }, 65, 0, 1);
            this[OptionItem.ChannelMode2] = new Register<ChannelModeType>(ChannelModeType.Tone, new Dictionary<int, ChannelModeType>()
            {
                { 1, ChannelModeType.Tone },
                { 2, ChannelModeType.Voice },
                { 3, ChannelModeType.Voice_Tone },
                { 4, ChannelModeType.Midi },
                { 5, ChannelModeType.Midi_Tone },
                { 6, ChannelModeType.Midi_Voice },
                { 7, ChannelModeType.Midi_Voice_Tone }
            }, 65, 1, 3);

            this[OptionItem.Channel3] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            }, 65, 4, 1);
            // Channel 3's mode takes the top three bits of address 65, decoded with the same
            // flag-style map as the other three channels.
            this[OptionItem.ChannelMode3] = new Register<ChannelModeType>(ChannelModeType.Tone, new Dictionary<int, ChannelModeType>()
            {
                { 1, ChannelModeType.Tone },
                { 2, ChannelModeType.Voice },
                { 3, ChannelModeType.Voice_Tone },
                { 4, ChannelModeType.Midi },
                { 5, ChannelModeType.Midi_Tone },
                { 6, ChannelModeType.Midi_Voice },
                { 7, ChannelModeType.Midi_Voice_Tone }
            }, 65, 5, 3);
        }
    }
}
