/*
 * Fills an option tree, through the OptionTree indexer, with object[] choice lists for five NY3P
 * E-suffix bodies. It uses the same three pins and two step tables as NY3PD, but has lower limits
 * (892 steps and 32 sentences). Some keys found in the other two trees are not set here:
 * MotorRecover, SC, ModeSwitch, PauseResume, TableRandom, OKY1Sentence, the secondary debounce,
 * StepInvert and PWMAntiNoise. In their place it adds the Oky2Select and Oky2Input keys. As in the
 * other trees, the section and step play-speed keys copy PlaySpeed after it has been stored.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;

    /// <summary>
    /// Declares no fields; the constructor is its only content.
    /// </summary>
    internal class OptionTree_NY3PE : OptionTree
    {
        public OptionTree_NY3PE()
        {
            this[ItemType.MAXSectionCount] = new object[] { 500 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 500 };
            this[ItemType.Pins] = new object[] { PinType.Pin1, PinType.Pin4, PinType.Pin2 };
            // The same array object is used for StepTable1 and StepTable3.
            object[] objArray1 = new object[] { StepTableType.Step, StepTableType.StepDropOut };
            this[ItemType.StepTable3] = objArray1;
            this[ItemType.StepTable1] = objArray1;
            // Step and sentence limits keep the two-equal-entry form: 892 and 32, against 1530 and
            // 64 in the other two trees.
            this[ItemType.MAXStepCount] = new object[] { 892, 892 };
            this[ItemType.MAXSentenceCount] = new object[] { 32, 32 };
            // Five NY3P bodies, all with an E suffix.
            this[ItemType.ICBody] = new object[] { ICBody.NY3P007E, ICBody.NY3P013E, ICBody.NY3P021E, ICBody.NY3P043E, ICBody.NY3P086E };
            this[ItemType.OneWire] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.OneWireInput] = new object[] { PinType.Pin1, PinType.Pin4 };
            this[ItemType.VDD] = new object[] { VoltageType.V4_8, VoltageType.V6_9 };
            this[ItemType.PWM] = new object[] { PWMTypes.PWM10K, PWMTypes.PWM20K };
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.LVR] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.POPInterrupt] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.KeyPriority] = new object[] { KeyPriorityType.PowerOn, KeyPriorityType.Normal };
            this[ItemType.AntiNoise] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };
            // The toggle key may be any of the three pins, compared with Pin1 alone in the other
            // two trees.
            this[ItemType.ToggleKey] = new object[] { PinType.Pin1, PinType.Pin4, PinType.Pin2 };
            // Five feedback values, ending with Step1024.
            this[ItemType.InternlFeedback] = new object[] { InternalFeedbackType.OFF, InternalFeedbackType.Step1, InternalFeedbackType.Step100, InternalFeedbackType.Step200, InternalFeedbackType.Step1024 };
            // Oky2Select is ON or OFF, and its input is limited to Pin4. Neither key is set by the
            // other two trees.
            this[ItemType.Oky2Select] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.Oky2Input] = new object[] { PinType.Pin4 };
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.INPUT, PinIoModeType.OUTPUT };
            this[ItemType.EL] = new object[] { PinTriggerMode1.ELLow, PinTriggerMode1.ELHigh };
            this[ItemType.UH] = new object[] { PinTriggerMode2.UHLow, PinTriggerMode2.UHHigh };
            this[ItemType.RI] = new object[] { PinTriggerMode3.RILow, PinTriggerMode3.RIHighZ };
            // Only the primary debounce key is set; there is no PIN_Debounce_2nd here.
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Debounce40ms, DebounceType.Debounce10ms };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Secondary, PinTriggerFunciton.Normal };
            this[ItemType.Reset] = new object[] { OKYResetSwitch.OKYHoldOff, OKYResetSwitch.R_Begin };
            // Two sink-current levels, 3 and 5 mA. The 9 mA level offered by the other trees is
            // not listed.
            this[ItemType.SinkCurrent] = new object[] { SinkCurrentType.Current3mA, SinkCurrentType.Current5mA };
            this[ItemType.PinInputType] = new object[] { PinInputType.PullHigh, PinInputType.None, PinInputType.PullLow, PinInputType.Sensor };
            this[ItemType.PinOutputType] = new object[] { PinOutputType.PushPull, PinOutputType.SinkStandard, PinOutputType.SinkHigh, PinOutputType.SinkHighhd, PinOutputType.High, PinOutputType.Low, PinOutputType.PWM, PinOutputType.H_Bridge };
            // Twenty-eight speeds from F24000 to F3800, the same sequence as in the other trees.
            this[ItemType.PlaySpeed] = new object[] { PlaySpeed.F24000, PlaySpeed.F20000, PlaySpeed.F17100, PlaySpeed.F15000, PlaySpeed.F13300, PlaySpeed.F12000, PlaySpeed.F10900, PlaySpeed.F10000, PlaySpeed.F9200, PlaySpeed.F8600, PlaySpeed.F8000, PlaySpeed.F7500, PlaySpeed.F7100, PlaySpeed.F6700, PlaySpeed.F6300, PlaySpeed.F6000, PlaySpeed.F5700, PlaySpeed.F5500, PlaySpeed.F5200, PlaySpeed.F5000, PlaySpeed.F4800, PlaySpeed.F4600, PlaySpeed.F4400, PlaySpeed.F4300, PlaySpeed.F4100, PlaySpeed.F4000, PlaySpeed.F3900, PlaySpeed.F3800 };
            // Reads PlaySpeed back through the getter, so this line and the next must stay after
            // the PlaySpeed assignment.
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
            // Thirteen factors, from Bit16 to Bit4.
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Bit16, VoiceEncodingFactor.Bit15, VoiceEncodingFactor.Bit14, VoiceEncodingFactor.Bit13, VoiceEncodingFactor.Bit12, VoiceEncodingFactor.Bit11, VoiceEncodingFactor.Bit10, VoiceEncodingFactor.Bit9, VoiceEncodingFactor.Bit8, VoiceEncodingFactor.Bit7, VoiceEncodingFactor.Bit6, VoiceEncodingFactor.Bit5, VoiceEncodingFactor.Bit4 };
            this[ItemType.LVRVoltage] = new object[] { VoltageType.V2_4, VoltageType.V2_3, VoltageType.V2_2, VoltageType.V2_1 };
        }
    }
}
