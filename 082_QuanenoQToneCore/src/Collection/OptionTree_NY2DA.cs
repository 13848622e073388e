/*
 * Builds a smaller option table for the NY2DA target than the NY2CA tree: one pin (B), one Main
 * sentence table, 8 sections and 16 steps. As in NY2CA, each ItemType key gets an object array of
 * allowed values in the constructor. The step and section speed and tempo keys read back the
 * PlaySpeed and PlayTempo entries, so those reads must stay below the writes. No toggle, loop,
 * alarm, mode-switch or motor-recover keys are set here, while Channel appears only in this tree.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Collection
{
    internal class OptionTree_NY2DA : OptionTree
    {
        public OptionTree_NY2DA()
        {
            this[ItemType.MAXSectionCount] = new object[] { 8 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 8 };
            // Pin B is the only pin, and InternalFeedbackKey below is likewise limited to B.
            this[ItemType.Pins] = new object[] { PinType.B };

            this[ItemType.Sentence] = new object[] { StepTableType.Main };
            // A single count of 1 goes with the single Main sentence table.
            this[ItemType.MAXSentenceCount] = new object[] { 1 };
            this[ItemType.MAXStepCount] = new object[] { 16 };
            // Two bodies: the shared NY2P010A and NY2D001A.
            this[ItemType.ICBody] = new object[] { ICBody.NY2P010A, ICBody.NY2D001A };
            this[ItemType.VDD] = new object[] { VoltageType.Volt3_0, VoltageType.Volt5_0 };
            this[ItemType.LVR] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.PowerOnLoop] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.InternalFeedback] = new object[] { SwitchType.On, SwitchType.Off };

            this[ItemType.InternalFeedbackKey] = new object[] { PinType.B };
            this[ItemType.PlaySpeed] = new object[] { 
                PlaySpeed.F12010, PlaySpeed.F10760, PlaySpeed.F9730, PlaySpeed.F8900, 
                PlaySpeed.F8030, PlaySpeed.F7460, PlaySpeed.F6950, PlaySpeed.F6520, 
                PlaySpeed.F6080, PlaySpeed.F5750, PlaySpeed.F5440, PlaySpeed.F5180, 
                PlaySpeed.F4860, PlaySpeed.F4650, PlaySpeed.F4450, PlaySpeed.F4270 };

            this[ItemType.PlayTempo] = new object[] { 
                PlayTempo.F234,PlayTempo.F208,PlayTempo.F188,
                PlayTempo.F170,PlayTempo.F156,PlayTempo.F144,
                PlayTempo.F134,PlayTempo.F125,PlayTempo.F117,
                PlayTempo.F110,PlayTempo.F104,PlayTempo.F99,
                PlayTempo.F94,PlayTempo.F89,PlayTempo.F85,
                PlayTempo.F82,PlayTempo.F78,PlayTempo.F75,
                PlayTempo.F72,PlayTempo.F69,PlayTempo.F67,
                PlayTempo.F65,PlayTempo.F63,PlayTempo.F60,PlayTempo.F59};

            // Twelve signals: the NY2CA list without LED_SinkSignal_160.
            this[ItemType.StepOutputSignal] = new object[] { 
                StepOutputSignalType.None,
                StepOutputSignalType.Busy_HighActive,
                StepOutputSignalType.Busy_LowActive,
                StepOutputSignalType.Stop_HighPulse,
                StepOutputSignalType.Stop_LowPulse,
                StepOutputSignalType.LED_SinkSignal_20,
                StepOutputSignalType.LED_SinkSignal_40,
                StepOutputSignalType.LED_SinkSignal_80,
                StepOutputSignalType.LED_DynamicSinkSignal_12,
                StepOutputSignalType.LED_DynamicSinkSignal_34,
                StepOutputSignalType.QLED,StepOutputSignalType.QIO};

            // Channel mode offers a single channel or Copy; the NY2CA tree has no Channel key.
            this[ItemType.Channel] = new object[] { ChannelModeType.SingleChannel, ChannelModeType.Copy };

            // These four lines read back PlaySpeed and PlayTempo, so they must stay below the
            // lists above.
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlayTempo] = this[ItemType.PlayTempo];
            this[ItemType.SectionPlayTempo] = this[ItemType.PlayTempo];
            this[ItemType.StepEnvelopeLength] = new object[] { EnvelopeLengthType._1Add, EnvelopeLengthType._1Add2, EnvelopeLengthType._1Add4, EnvelopeLengthType._1Add8 };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.FallingEdge, PinTriggerFunciton.RisingEdge };
            this[ItemType.Reset] = new object[] { OKYResetSwitch.Output, OKYResetSwitch.ExOR };
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            // EL, UH and RI each offer Sense and Input here, in place of the Edge/Level,
            // Unhold/Hold and Retrigger/Irretrigger pairs in NY2CA.
            this[ItemType.EL] = new object[] { PinTriggerMode1.Sense, PinTriggerMode1.Input };
            this[ItemType.UH] = new object[] { PinTriggerMode2.Sense, PinTriggerMode2.Input };
            this[ItemType.RI] = new object[] { PinTriggerMode3.Sense, PinTriggerMode3.Input };
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.NoDebounceFunction, DebounceType.Debounce };
            // PullHigh and Gated take the places that Floating and Input2 hold in the NY2CA list.
            this[ItemType.PinInputType] = new object[] { PinInputType.PullHigh, PinInputType.Input, PinInputType.Gated, PinInputType.NPN };
            // Nine output types: the NY2CA list without ComboD.
            this[ItemType.PinOutputType] = new object[] {
                PinOutputType.OpenDrain, PinOutputType.OpenSource, 
                PinOutputType.Output, PinOutputType.Output2,
                PinOutputType.ComboA, PinOutputType.ComboB, PinOutputType.ComboC,
                PinOutputType.BlueLED, PinOutputType.BlueLED_H};
            // These are the OpenDrain and Inverter members, not the Open_Drain and Pull_low
            // members that NY2CA offers.
            this[ItemType.ConnectType] = new object[] { ConnectType.OpenDrain, ConnectType.Inverter };
            this[ItemType.Tone2EnvelopeAsTone1] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.Tone2PatchAsTone1] = new object[] { SwitchType.On, SwitchType.Off };
            // Patch setting offers Old and New, where NY2CA offers Old and None.
            this[ItemType.PatchSetting] = new object[] { Quaneno.Core.PatchSettingType.Old, Quaneno.Core.PatchSettingType.New };
            this[ItemType.Factor] = new object[] {
                Quaneno.Core.VoiceEncodingFactor.V01,
                Quaneno.Core.VoiceEncodingFactor.V02,
                Quaneno.Core.VoiceEncodingFactor.V03,
                Quaneno.Core.VoiceEncodingFactor.V04,
                Quaneno.Core.VoiceEncodingFactor.V05,
                Quaneno.Core.VoiceEncodingFactor.V06,
                Quaneno.Core.VoiceEncodingFactor.V07,
                Quaneno.Core.VoiceEncodingFactor.V08,
                Quaneno.Core.VoiceEncodingFactor.V09,
                Quaneno.Core.VoiceEncodingFactor.V10,
                Quaneno.Core.VoiceEncodingFactor.V11,
                Quaneno.Core.VoiceEncodingFactor.V12
            };
            // PWM is written last, with the same 4-bit/5-bit pair as NY2CA. No other key in this
            // constructor reads it back, so its position has no effect here.
            this[ItemType.PWM] = new object[] { PWMTypes._4Bit, PWMTypes._5Bit };
        }
    }
}
