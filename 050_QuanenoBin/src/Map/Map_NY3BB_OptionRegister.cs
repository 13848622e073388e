/*
 * Builds the chip-wide option table for NY3BB, keeping the NY3AB layout (inverted PowerOnLoop, PWM
 * integer at 8451) and adding feedback and sentence options at 8456 and 8457. The 2-bit field at
 * 8457 from 0x01 is registered three times: once as a raw integer and twice as switch views that
 * each report Enabled for a single pattern. Entries are keyed by OptionItem, so the three views
 * live side by side in the table.
 */
namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    internal class Map_NY3BB_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3BB_OptionRegister()
        {
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
            {
                [0b_00110000] = VoltageType.V30,
                [0b_01000101] = VoltageType.V45
            }, 8704, 0x00, 8);

            // This is a raw integer view of the 2-bit field that ToggleOnOff and
            // OKYSentenceSequential also decode. For example, 0b01 reads as 1 here, while those
            // two switch views report Disabled and Enabled.
            this[OptionItem.ToggleOnOff_OKYSentenceSequential] = new IntRegister(8457, 0x01, 2);

            // Same inverted polarity as in NY3AB: 0 reads as Enabled.
            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_1] = SwitchType.Disabled,
                [0b_0] = SwitchType.Enabled
            }, 8450, 0x04, 1);

            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_0] = SwitchType.Disabled,
                [0b_1] = SwitchType.Enabled
            }, 8451, 0x04, 1);

            this[OptionItem.InternalFrequency] = new IntRegister(8451, 0x00, 4);

            this[OptionItem.PWM] = new IntRegister(8451, 0x05, 1);

            // None is the all-ones pattern, and each other route clears exactly one of the three
            // bits. Patterns with two or more bits cleared have no entry.
            this[OptionItem.InternalFeedback] = new Register<InternalFeedbackType>(InternalFeedbackType.None, new Dictionary<int, InternalFeedbackType>
            {
                [0b_111] = InternalFeedbackType.None,
                [0b_110] = InternalFeedbackType.OKY1_To_OKY1,
                [0b_101] = InternalFeedbackType.IO1_To_OKY1,
                [0b_011] = InternalFeedbackType.OKY1_To_IO1
            }, 8456, 0x00, 3);

            // Uses bit 0x00 of 8457, directly below the shared 2-bit field that starts at 0x01.
            this[OptionItem.OKYSentence] = new Register<OKYSentenceType>(OKYSentenceType.T32, new Dictionary<int, OKYSentenceType>
            {
                [0b_0] = OKYSentenceType.T32,
                [0b_1] = OKYSentenceType.T64
            }, 8457, 0x00, 1);

            // Enabled only when both bits are clear. The patterns 0b01, 0b10 and 0b11 all read as
            // Disabled.
            this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_00] = SwitchType.Enabled,
                [0b_01] = SwitchType.Disabled,
                [0b_10] = SwitchType.Disabled,
                [0b_11] = SwitchType.Disabled
            }, 8457, 0x01, 2);

            // Enabled only for 0b01, so for any raw value at most one of ToggleOnOff and this
            // switch reads Enabled. The patterns 0b10 and 0b11 leave both Disabled.
            this[OptionItem.OKYSentenceSequential] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                [0b_00] = SwitchType.Disabled,
                [0b_01] = SwitchType.Enabled,
                [0b_10] = SwitchType.Disabled,
                [0b_11] = SwitchType.Disabled
            }, 8457, 0x01, 2);

            // LvrLevel and the PWMAntiNoise entry after it keep the same maps and numbers at 8708
            // as in the NY3AB table.
            this[OptionItem.LvrLevel] = new Register<VoltageType>(VoltageType.V18, new Dictionary<int, VoltageType>
            {
                [0b_111] = VoltageType.V18,
                [0b_001] = VoltageType.V17,
                [0b_010] = VoltageType.V16,
                [0b_011] = VoltageType.V15,
                [0b_100] = VoltageType.V14,
                [0b_101] = VoltageType.V13
            }, 8708, 0x00, 3);

            this[OptionItem.PWMAntiNoise] = new Register<Decibel>(Decibel.Positive0DB, new Dictionary<int, Decibel>
            {
                [0b_11] = Decibel.Positive0DB,
                [0b_01] = Decibel.Negative3DB,
                [0b_10] = Decibel.Negative6DB
            }, 8708, 0x03, 2);
        }
    }
}
