/*
 * Defines the NY2AA map's option fields directly on BaseOptionRegister rather than extending
 * another chip's map. Each field is either a Register or a MultiRegister. A Register names a
 * leading enum value, a table from raw bit values to enum values, an offset and a bit range. A
 * MultiRegister assembles one raw value from several one-bit IntRegister pieces. All offsets are
 * 33 * 256 + n for n from 0 to 9 (8448–8457). Fields sharing an offset use separate bits, except
 * the two feedback options, which read the same three bits.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Map;

internal class Map_NY2AA_OptionRegister : BaseOptionRegister
{
    internal Map_NY2AA_OptionRegister()
    {
        // Offset 8448 (33 * 256 + 0), bit 3; bit 4 of the same value is the first piece of the two
        // feedback fields below.
        this[OptionItem.NoiseTrigger] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 0,
            startBit: 3,
            length: 1
        );
        // Three one-bit pieces (8448 bit 4, and 8457 bits 2 and 3) form a raw value from 0 to 7.
        // Only raw 7, with all three bits set, reads as Disabled, and that holds however the
        // pieces are ordered. Codes 0–6 all read as Enabled, so the table is many-to-one.
        this[OptionItem.InternalFeedback1] = new MultiRegister<SwitchType>
        (
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Enabled },
                { 2, SwitchType.Enabled },
                { 3, SwitchType.Enabled },
                { 4, SwitchType.Enabled },
                { 5, SwitchType.Enabled },
                { 6, SwitchType.Enabled },
                { 7, SwitchType.Disabled }
            },
            new IntRegister(33 * 256 + 0, 4, 1),
            new IntRegister(33 * 256 + 9, 2, 1),
            new IntRegister(33 * 256 + 9, 3, 1)
        );
        // Reads the very same three bits as InternalFeedback1, so the two options are tied to one
        // raw value. For example, raw 3 gives feedback Enabled with IO2, while raw 7 gives
        // feedback Disabled with IO2 here. Even codes map to OKY1, 1 and 5 to IO1, and 3 and 7 to
        // IO2.
        this[OptionItem.InternalFeedbackKey] = new MultiRegister<PinType>
        (
            PinType.OKY1,
            new Dictionary<int, PinType>
            {
                { 0, PinType.OKY1 },
                { 1, PinType.IO1 },
                { 2, PinType.OKY1 },
                { 3, PinType.IO2 },
                { 4, PinType.OKY1 },
                { 5, PinType.IO1 },
                { 6, PinType.OKY1 },
                { 7, PinType.IO2 }
            },
            new IntRegister(33 * 256 + 0, 4, 1),
            new IntRegister(33 * 256 + 9, 2, 1),
            new IntRegister(33 * 256 + 9, 3, 1)
        );
        this[OptionItem.PowerOnPlay] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 1,
            startBit: 3,
           length: 1
        );
        // Offset 8451 (33 * 256 + 3) carries the whole first toggle group: toggle in bit 3, loop
        // in bit 4, edge loop in bit 5 and the toggle key in bits 6–7.
        this[OptionItem.ToggleOnOff1] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 3,
            startBit: 3,
            length: 1
        );
        this[OptionItem.LoopOnOff1] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 3,
            startBit: 4,
            length: 1
        );
        this[OptionItem.EdgeLoop1] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 3,
            startBit: 5,
            length: 1
        );
        // Two bits allow raw codes 0–3, but the table lists only 0–2, so code 3 has no PinType
        // entry.
        this[OptionItem.ToggleOnOff1Key] = new Register<PinType>(
            PinType.OKY1,
            new Dictionary<int, PinType>
            {
                { 0, PinType.OKY1 },
                { 1, PinType.IO1 },
                { 2, PinType.IO2 }
            },
            33 * 256 + 3,
            startBit: 6,
            length: 2
        );
        // Offset 8452 holds snooze in bit 0 and voice select in bit 1.
        this[OptionItem.Alarm_Snooze] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 4,
            startBit: 0,
            length: 1
        );
        this[OptionItem.VoiceSelect1] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 4,
            startBit: 1,
            length: 1
        );
        // Offset 8453 packs five one-bit fields. Reset strength is in bit 1, the tone 1 and tone 2
        // patch settings are in bits 2 and 3, and the tone 1 and tone 2 envelope lengths are in
        // bits 6 and 7.
        this[OptionItem.PowerOnResetStrength] = new Register<PullHighResistorType>(
            PullHighResistorType.Weak,
            new Dictionary<int, PullHighResistorType>
            {
                { 0, PullHighResistorType.Weak },
                { 1, PullHighResistorType.Strong }
            },
            33 * 256 + 5,
            startBit: 1,
            length: 1
        );
        this[OptionItem.Tone1PatchSetting] = new Register<PatchSettingType>(
            PatchSettingType.One,
            new Dictionary<int, PatchSettingType>
            {
                { 0, PatchSettingType.One },
                { 1, PatchSettingType.Fixed }
            },
            33 * 256 + 5,
            startBit: 2,
            length: 1
        );
        this[OptionItem.Tone2PatchSetting] = new Register<PatchSettingType>
        (
            PatchSettingType.One,
            new Dictionary<int, PatchSettingType>
            {
                { 0, PatchSettingType.One },
                { 1, PatchSettingType.Fixed }
            },
            33 * 256 + 5,
            startBit: 3,
            length: 1
        );
        this[OptionItem.Tone1EnvelopeLength] = new Register<EnvelopeLengthType>
        (
            EnvelopeLengthType.Beat1,
            new Dictionary<int, EnvelopeLengthType>
            {
                { 0, EnvelopeLengthType.Beat1 },
                { 1, EnvelopeLengthType.Beat2 }
            },
            33 * 256 + 5,
            startBit: 6,
            length: 1
        );
        this[OptionItem.Tone2EnvelopeLength] = new Register<EnvelopeLengthType>
        (
            EnvelopeLengthType.Beat1,
            new Dictionary<int, EnvelopeLengthType>
            {
                { 0, EnvelopeLengthType.Beat1 },
                { 1, EnvelopeLengthType.Beat2 }
            },
            33 * 256 + 5,
            startBit: 7,
            length: 1
        );
        // Offset 8454 holds PWM in bit 0 and SecondaryInput in bit 3.
        this[OptionItem.PWM] = new Register<PWMTypes>(
            PWMTypes.Normal,
            new Dictionary<int, PWMTypes>
            {
                { 0, PWMTypes.Normal },
                { 1, PWMTypes.Large }
            },
            33 * 256 + 6,
            startBit: 0,
            length: 1
        );
        this[OptionItem.SecondaryInput] = new Register<SentencesModeType>(
            SentencesModeType.First,
            new Dictionary<int, SentencesModeType>
            {
                { 0, SentencesModeType.First },
                { 1, SentencesModeType.Second }
            },
            33 * 256 + 6,
            startBit: 3,
            length: 1
        );
        // The raw bit is inverted here: 0 reads as Enabled and 1 as Disabled, unlike every other
        // one-bit SwitchType field in this map, where 1 means Enabled.
        this[OptionItem.LVR] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Disabled }
            },
            33 * 256 + 7,
            startBit: 5,
            length: 1
        );
        // Lvr1 sits in bit 7 of offset 8455, beside LVR's bit 5, while Lvr0 and the always-on
        // choice are at 8457.
        this[OptionItem.Lvr1] = new Register<LvrType>(
            LvrType.Low,
            new Dictionary<int, LvrType>
            {
                { 0, LvrType.Low },
                { 1, LvrType.High }
            },
            33 * 256 + 7,
            startBit: 7,
            length: 1
        );
        // Offset 8456 holds power-on loop in bit 6 and level sequential in bit 7.
        this[OptionItem.PowerOnLoop] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 8,
            startBit: 6,
            length: 1
        );
        this[OptionItem.LevelSequential1] = new Register<SwitchType>(
            SwitchType.Disabled,
            new Dictionary<int, SwitchType>
            {
                { 0, SwitchType.Disabled },
                { 1, SwitchType.Enabled }
            },
            33 * 256 + 8,
            startBit: 7,
            length: 1
        );
        // Offset 8457 (33 * 256 + 9) uses bits 0 and 1 here. Its bits 2 and 3 are taken by the two
        // feedback fields, so bits 0–3 of this value are all allocated.
        this[OptionItem.Lvr0] = new Register<LvrType>(
            LvrType.Low,
            new Dictionary<int, LvrType>
            {
                { 0, LvrType.Low },
                { 1, LvrType.High }
            },
            33 * 256 + 9,
            startBit: 0,
            length: 1
        );
        this[OptionItem.LvrAlwaysOn] = new Register<LvrAlwaysOnType>(
            LvrAlwaysOnType.Always,
            new Dictionary<int, LvrAlwaysOnType>
            {
                { 0, LvrAlwaysOnType.Always },
                { 1, LvrAlwaysOnType.Sysenb }
            },
            33 * 256 + 9,
            startBit: 1,
            length: 1
        );

    }
}
