/*
 * Declares which values each option may take for a chip series. OptionListTree maps a ChipSeries
 * to an OptionTree, and each tree maps an ItemType to an object array of values. Each tree shown
 * is filled completely in its constructor. OptionFactory keeps one static OptionListTree and reads
 * it through GetList, first by series, then by item type. The NY2A and NY2B trees hold the same
 * lists except for the pin-related entries and the ICBody choices.
 */
using get = Quaneno.QTone.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QTone.Core.Collection {

    /// <summary>
    /// If a series has no entry here, OptionFactory.GetList returns null for every item type of it,
    /// and GetPins then returns null as well.
    /// </summary>
    internal class OptionListTree : Dictionary<get::ChipSeries, OptionTree> {

        /// <summary>
        /// Uses indexer assignment rather than Add, so a repeated key would overwrite instead of
        /// throwing; each of the four series gets its own tree instance.
        /// </summary>
        public OptionListTree() {
            this[get::ChipSeries.NY2A] = new OptionTree_NY2AA();
            this[get::ChipSeries.NY2B] = new OptionTree_NY2BA();
            this[get::ChipSeries.NY2C] = new OptionTree_NY2CA();
            this[get::ChipSeries.NY2D] = new OptionTree_NY2DA();
        }
    }

    /// <summary>
    /// Values for the NY2A series. Each entry is an object array, so ints and several enum types
    /// share one dictionary; callers read them back with GetItems&lt;T&gt; by naming the element
    /// type, as OptionFactory.GetPins does with GetList&lt;PinType&gt;(ItemType.Pins).
    /// </summary>
    internal class OptionTree_NY2AA : OptionTree {

        public OptionTree_NY2AA() {
            // Count limits are stored as one boxed int rather than as a list of choices: 32
            // sections here, and 32 mute sections on the next line.
            this[get::ItemType.MAXSectionCount] = new object[] { 32 };
            this[get::ItemType.MAXMuteSectionCount] = new object[] { 32 };
            // Two pins, P0 and P1. OptionFactory.GetPins creates one NY2Pin for each value listed
            // here, so this line decides how many pins an NY2A option set exposes.
            this[get::ItemType.Pins] = new object[] { PinType.P0, PinType.P1 };
            // Only the Main step table is offered for this series.
            this[get::ItemType.Sentence] = new object[] { StepTableType.Main };
            // The sentence and step limits are again single values: 32 sentences and 256 steps.
            this[get::ItemType.MAXSentenceCount] = new object[] { 32 };
            this[get::ItemType.MAXStepCount] = new object[] { 256 };
            // Three IC body choices: the NY2P010A part, which NY2B also lists, plus two NY2A
            // parts. InitialICBodyCollection separately maps this series to NY2A001A.
            this[get::ItemType.ICBody] = new object[] { get::ICBody.NY2P010A, get::ICBody.NY2A001A, get::ICBody.NY2A001A1 };
            // Each entry from here to LoopOnOff lists the two values of its enum; the on/off items
            // all use SwitchType with Enable listed first.
            this[get::ItemType.VDD] = new object[] { VoltageType.L, VoltageType.H };
            this[get::ItemType.PWM] = new object[] { PWMTypes.Reversed, PWMTypes.Positive };
            this[get::ItemType.LVR] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.PowerOnPlay] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.PowerOnLoop] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.AlarmSnooze] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // The snooze key is limited to P1 on NY2A, while ToggleKey and InternalFeedbackKey may
            // use either pin; NY2B moves the snooze key to P2.
            this[get::ItemType.AlarmSnoozeKey] = new object[] { PinType.P1 };
            this[get::ItemType.VoiceSelect] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.Toggle] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.ToggleKey] = new object[] { PinType.P0, PinType.P1 };
            this[get::ItemType.LoopOnOff] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.EdgeLoop] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.NoiseTrigger] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.LevelSequential] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.InternalFeedback] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.InternalFeedbackKey] = new object[] { PinType.P0, PinType.P1 };
            // Sixteen PlaySpeed values in the order listed; the same entry is read again below to
            // fill the step and section speed items.
            this[get::ItemType.PlaySpeed] = new object[] { 
                get::PlaySpeed.F12010, get::PlaySpeed.F10760, get::PlaySpeed.F9730, get::PlaySpeed.F8900,
                get::PlaySpeed.F8030, get::PlaySpeed.F7460, get::PlaySpeed.F6950, get::PlaySpeed.F6520, 
                get::PlaySpeed.F6080, get::PlaySpeed.F5750, get::PlaySpeed.F5440, get::PlaySpeed.F5180, 
                get::PlaySpeed.F4860, get::PlaySpeed.F4650, get::PlaySpeed.F4450, get::PlaySpeed.F4270 };
            // Twenty-five PlayTempo values, which are likewise read again for the step and section
            // tempo items.
            this[get::ItemType.PlayTempo] = new object[] { 
                get::PlayTempo.F234, get::PlayTempo.F208, get::PlayTempo.F188, get::PlayTempo.F170, 
                get::PlayTempo.F156, get::PlayTempo.F144, get::PlayTempo.F134, get::PlayTempo.F125, 
                get::PlayTempo.F117, get::PlayTempo.F110, get::PlayTempo.F104, get::PlayTempo.F99, 
                get::PlayTempo.F94, get::PlayTempo.F89, get::PlayTempo.F85, get::PlayTempo.F82, 
                get::PlayTempo.F78, get::PlayTempo.F75, get::PlayTempo.F72, get::PlayTempo.F69, 
                get::PlayTempo.F67, get::PlayTempo.F65, get::PlayTempo.F63, get::PlayTempo.F60, 
                get::PlayTempo.F59 };
            // Thirteen step output signal kinds, starting with None; None is also what
            // OptionFactory.GetQIOSignal reports for a pin that is not a QIO pin.
            this[get::ItemType.StepOutputSignal] = new object[] {
                get::StepOutputSignalType.None, get::StepOutputSignalType.Busy_HighActive, 
                get::StepOutputSignalType.Busy_LowActive, get::StepOutputSignalType.Stop_HighPulse, 
                get::StepOutputSignalType.Stop_LowPulse, get::StepOutputSignalType.LED_SinkSignal_20, 
                get::StepOutputSignalType.LED_SinkSignal_40, get::StepOutputSignalType.LED_SinkSignal_80, 
                get::StepOutputSignalType.LED_SinkSignal_160, get::StepOutputSignalType.LED_DynamicSinkSignal_12, 
                get::StepOutputSignalType.LED_DynamicSinkSignal_34, get::StepOutputSignalType.QLED, get::StepOutputSignalType.QIO };
            // These four entries read PlaySpeed and PlayTempo back from this tree, so they must
            // stay after those assignments; placed earlier, they would read an entry that does not
            // exist yet.
            this[get::ItemType.StepPlaySpeed] = this[get::ItemType.PlaySpeed];
            this[get::ItemType.SectionPlaySpeed] = this[get::ItemType.PlaySpeed];
            this[get::ItemType.StepPlayTempo] = this[get::ItemType.PlayTempo];
            this[get::ItemType.SectionPlayTempo] = this[get::ItemType.PlayTempo];
            // Four envelope lengths, La1 to La4.
            this[get::ItemType.StepEnvelopeLength] = new object[] {
                EnvelopeLengthType.La1, EnvelopeLengthType.La2, EnvelopeLengthType.La3, EnvelopeLengthType.La4 };
            // Pin behaviour choices, each with two values: trigger function, reset switch, IO
            // mode, the EL, UH and RI trigger modes, and debounce.
            this[get::ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Edge, PinTriggerFunciton.Level };
            this[get::ItemType.Reset] = new object[] { OKYResetSwitch.Off, OKYResetSwitch.On };
            this[get::ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            this[get::ItemType.EL] = new object[] { PinTriggerMode1.Edge, PinTriggerMode1.Level };
            this[get::ItemType.UH] = new object[] { PinTriggerMode2.Unhold, PinTriggerMode2.Hold };
            this[get::ItemType.RI] = new object[] { PinTriggerMode3.Retrigger, PinTriggerMode3.Irretrigger };
            this[get::ItemType.PIN_Debounce] = new object[] { DebounceType.Disable, DebounceType.Enable };
            // Four pin input types.
            this[get::ItemType.PinInputType] = new object[] {
                PinInputType.GPIO_With_Pull_Down, PinInputType.GPIO_With_Pull_Up, PinInputType.Audio, PinInputType.SPL };
            // Ten pin output types. OptionFactory.GetOutputSignal turns an output type into a
            // StepOutputSignalType for a series through a separate collection.
            this[get::ItemType.PinOutputType] = new object[] {
                PinOutputType.Audio_Stage_4, PinOutputType.Audio_Stage_2, PinOutputType.Audio_Stage_2_Inversion,
                PinOutputType.Audio_Stage_4_Inversion, PinOutputType.Audio_8_Ohm, PinOutputType.Audio_16_Ohm, 
                PinOutputType.Audio_32_Ohm, PinOutputType.Audio_Mute, PinOutputType.Audit_Mute_No_Logic, 
                PinOutputType.PWM_With_Pull_Up_And_Luminance_Control };
            // The tone 2 connection, and whether tone 2 takes tone 1's envelope and patch.
            this[get::ItemType.ConnectType] = new object[] { ConnectType.Non_Connect, ConnectType.Connect_Tone_2 };
            this[get::ItemType.Tone2EnvelopeAsTone1] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.Tone2PatchAsTone1] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // Patch setting direction, Up or Down, from the shared Quaneno.Core types.
            this[get::ItemType.PatchSetting] = new object[] { Quaneno.Core.PatchSettingType.Up, Quaneno.Core.PatchSettingType.Down };
            // Twelve voice encoding factors from Quaneno.Core.
            this[get::ItemType.Factor] = new object[] {
                Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentaryMax, Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentaryM, Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentaryHigh, Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentary, Quaneno.Core.VoiceEncodingFactor.EncodeRateMax,
                Quaneno.Core.VoiceEncodingFactor.EncodeRateM, Quaneno.Core.VoiceEncodingFactor.EncodeRateHigh, Quaneno.Core.VoiceEncodingFactor.EncodeRateNormal, Quaneno.Core.VoiceEncodingFactor.EncodeRateLowPlus, Quaneno.Core.VoiceEncodingFactor.EncodeRateL,
                Quaneno.Core.VoiceEncodingFactor.EncodeRateLow, Quaneno.Core.VoiceEncodingFactor.EncodeRateLowRepeatFold
            };
        }
    }

    /// <summary>
    /// Values for the NY2B series. It matches NY2A except that a third pin, P2, is added, the key
    /// items follow that pin set, and the IC body list is longer.
    /// </summary>
    internal class OptionTree_NY2BA : OptionTree {

        public OptionTree_NY2BA() {
            this[get::ItemType.MAXSectionCount] = new object[] { 32 };
            this[get::ItemType.MAXMuteSectionCount] = new object[] { 32 };
            // Three pins, so GetPins builds three NY2Pin objects for NY2B.
            this[get::ItemType.Pins] = new object[] { PinType.P0, PinType.P1, PinType.P2 };
            this[get::ItemType.Sentence] = new object[] { StepTableType.Main };
            this[get::ItemType.MAXSentenceCount] = new object[] { 32 };
            this[get::ItemType.MAXStepCount] = new object[] { 256 };
            // Seven IC body choices: the NY2P010A part also listed for NY2A, plus six NY2B parts.
            // InitialICBodyCollection maps this series to NY2B001A.
            this[get::ItemType.ICBody] = new object[] { 
                get::ICBody.NY2P010A, get::ICBody.NY2B001A, get::ICBody.NY2B001A1, 
                get::ICBody.NY2B002A, get::ICBody.NY2B002A1, get::ICBody.NY2B004A, get::ICBody.NY2B007A };
            this[get::ItemType.VDD] = new object[] { VoltageType.L, VoltageType.H };
            this[get::ItemType.PWM] = new object[] { PWMTypes.Reversed, PWMTypes.Positive };
            this[get::ItemType.LVR] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.PowerOnPlay] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.PowerOnLoop] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.AlarmSnooze] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // The snooze key is limited to P2, a pin the NY2A tree does not list.
            this[get::ItemType.AlarmSnoozeKey] = new object[] { PinType.P2 };
            this[get::ItemType.VoiceSelect] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.Toggle] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // The toggle key and the internal feedback key may be any of the three pins.
            this[get::ItemType.ToggleKey] = new object[] { PinType.P0, PinType.P1, PinType.P2 };
            this[get::ItemType.LoopOnOff] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.EdgeLoop] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.NoiseTrigger] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.LevelSequential] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.InternalFeedback] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.InternalFeedbackKey] = new object[] { PinType.P0, PinType.P1, PinType.P2 };
            this[get::ItemType.PlaySpeed] = new object[] { 
                get::PlaySpeed.F12010, get::PlaySpeed.F10760, get::PlaySpeed.F9730, get::PlaySpeed.F8900,
                get::PlaySpeed.F8030, get::PlaySpeed.F7460, get::PlaySpeed.F6950, get::PlaySpeed.F6520, 
                get::PlaySpeed.F6080, get::PlaySpeed.F5750, get::PlaySpeed.F5440, get::PlaySpeed.F5180, 
                get::PlaySpeed.F4860, get::PlaySpeed.F4650, get::PlaySpeed.F4450, get::PlaySpeed.F4270 };
            this[get::ItemType.PlayTempo] = new object[] { 
                get::PlayTempo.F234, get::PlayTempo.F208, get::PlayTempo.F188, get::PlayTempo.F170, 
                get::PlayTempo.F156, get::PlayTempo.F144, get::PlayTempo.F134, get::PlayTempo.F125, 
                get::PlayTempo.F117, get::PlayTempo.F110, get::PlayTempo.F104, get::PlayTempo.F99, 
                get::PlayTempo.F94, get::PlayTempo.F89, get::PlayTempo.F85, get::PlayTempo.F82, 
                get::PlayTempo.F78, get::PlayTempo.F75, get::PlayTempo.F72, get::PlayTempo.F69, 
                get::PlayTempo.F67, get::PlayTempo.F65, get::PlayTempo.F63, get::PlayTempo.F60, 
                get::PlayTempo.F59 };
            this[get::ItemType.StepOutputSignal] = new object[] {
                get::StepOutputSignalType.None, get::StepOutputSignalType.Busy_HighActive, 
                get::StepOutputSignalType.Busy_LowActive, get::StepOutputSignalType.Stop_HighPulse, 
                get::StepOutputSignalType.Stop_LowPulse, get::StepOutputSignalType.LED_SinkSignal_20, 
                get::StepOutputSignalType.LED_SinkSignal_40, get::StepOutputSignalType.LED_SinkSignal_80, 
                get::StepOutputSignalType.LED_SinkSignal_160, get::StepOutputSignalType.LED_DynamicSinkSignal_12, 
                get::StepOutputSignalType.LED_DynamicSinkSignal_34, get::StepOutputSignalType.QLED, get::StepOutputSignalType.QIO };
            // Must follow the PlaySpeed and PlayTempo assignments above, as in the NY2A tree.
            this[get::ItemType.StepPlaySpeed] = this[get::ItemType.PlaySpeed];
            this[get::ItemType.SectionPlaySpeed] = this[get::ItemType.PlaySpeed];
            this[get::ItemType.StepPlayTempo] = this[get::ItemType.PlayTempo];
            this[get::ItemType.SectionPlayTempo] = this[get::ItemType.PlayTempo];
            this[get::ItemType.StepEnvelopeLength] = new object[] {
                EnvelopeLengthType.La1, EnvelopeLengthType.La2, EnvelopeLengthType.La3, EnvelopeLengthType.La4 };
            this[get::ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Edge, PinTriggerFunciton.Level };
            this[get::ItemType.Reset] = new object[] { OKYResetSwitch.Off, OKYResetSwitch.On };
            this[get::ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            this[get::ItemType.EL] = new object[] { PinTriggerMode1.Edge, PinTriggerMode1.Level };
            this[get::ItemType.UH] = new object[] { PinTriggerMode2.Unhold, PinTriggerMode2.Hold };
            this[get::ItemType.RI] = new object[] { PinTriggerMode3.Retrigger, PinTriggerMode3.Irretrigger };
            this[get::ItemType.PIN_Debounce] = new object[] { DebounceType.Disable, DebounceType.Enable };
            this[get::ItemType.PinInputType] = new object[] {
                PinInputType.GPIO_With_Pull_Down, PinInputType.GPIO_With_Pull_Up, PinInputType.Audio, PinInputType.SPL };
            this[get::ItemType.PinOutputType] = new object[] {
                PinOutputType.Audio_Stage_4, PinOutputType.Audio_Stage_2, PinOutputType.Audio_Stage_2_Inversion,
                PinOutputType.Audio_Stage_4_Inversion, PinOutputType.Audio_8_Ohm, PinOutputType.Audio_16_Ohm, 
                PinOutputType.Audio_32_Ohm, PinOutputType.Audio_Mute, PinOutputType.Audit_Mute_No_Logic, 
                PinOutputType.PWM_With_Pull_Up_And_Luminance_Control };
            this[get::ItemType.ConnectType] = new object[] { ConnectType.Non_Connect, ConnectType.Connect_Tone_2 };
            this[get::ItemType.Tone2EnvelopeAsTone1] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.Tone2PatchAsTone1] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[get::ItemType.PatchSetting] = new object[] { Quaneno.Core.PatchSettingType.Up, Quaneno.Core.PatchSettingType.Down };
            this[get::ItemType.Factor] = new object[] {
                Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentaryMax, Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentaryM, Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentaryHigh, Quaneno.Core.VoiceEncodingFactor.EncodeRateCommentary, Quaneno.Core.VoiceEncodingFactor.EncodeRateMax,
                Quaneno.Core.VoiceEncodingFactor.EncodeRateM, Quaneno.Core.VoiceEncodingFactor.EncodeRateHigh, Quaneno.Core.VoiceEncodingFactor.EncodeRateNormal, Quaneno.Core.VoiceEncodingFactor.EncodeRateLowPlus, Quaneno.Core.VoiceEncodingFactor.EncodeRateL,
                Quaneno.Core.VoiceEncodingFactor.EncodeRateLow, Quaneno.Core.VoiceEncodingFactor.EncodeRateLowRepeatFold
            };
        }
    }
}
