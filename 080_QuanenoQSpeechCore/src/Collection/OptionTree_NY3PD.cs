/*
 * Fills an option tree, through the OptionTree indexer, with object[] choice lists for a smaller
 * part family: three pins, two step tables and three IC bodies. The constructor sets each key
 * once. The exception is SectionPlaySpeed and StepPlaySpeed, which read back the stored PlaySpeed
 * list and therefore depend on the order of assignment. Compared with the NY3DB tree, the
 * pin-related lists are cut down to the pins this tree offers, and InternlFeedback gains Step1024.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;

    /// <summary>
    /// Has no fields; everything it holds is set by its constructor.
    /// </summary>
    internal class OptionTree_NY3PD : OptionTree
    {
        public OptionTree_NY3PD()
        {
            this[ItemType.MAXSectionCount] = new object[] { 500 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 500 };
            // Three pins. Pin3 and Pin4O are absent, so every input list below names only Pin1,
            // Pin4 or Pin2.
            this[ItemType.Pins] = new object[] { PinType.Pin1, PinType.Pin4, PinType.Pin2 };
            // One shared array object serves both StepTable1 and StepTable3. No StepTable2 or
            // StepTable4 key is set in this tree.
            object[] objArray1 = new object[] { StepTableType.Step, StepTableType.StepDropOut };
            this[ItemType.StepTable3] = objArray1;
            this[ItemType.StepTable1] = objArray1;
            // Both limits keep the two-entry form with equal values: 64 sentences and 1530 steps.
            this[ItemType.MAXSentenceCount] = new object[] { 64, 64 };
            this[ItemType.MAXStepCount] = new object[] { 1530, 1530 };
            // Three IC bodies, all NY3P parts with a D suffix.
            this[ItemType.ICBody] = new object[] { ICBody.NY3P010D, ICBody.NY3P016D, ICBody.NY3P035D };
            this[ItemType.MotorRecover] = new object[] { SwitchType.ON, SwitchType.OFF };
            // Unlike NY3DB, which also allows Pin3, the motor-recover sensor is limited to Pin4,
            // matching the reduced pin list.
            this[ItemType.MotorRecover_SeneorInput] = new object[] { PinType.Pin4 };
            this[ItemType.MotorRecover_RecoveringSignal] = new object[] { RecoverSignalType.Level, RecoverSignalType.Pulse50ms, RecoverSignalType.Pulse100ms };
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.ToggleKey] = new object[] { PinType.Pin1 };
            this[ItemType.SC] = new object[] { SwitchType.ON, SwitchType.OFF };
            // The SC input is limited to Pin4. No ModeSwitch or ModeSwitchInput key is set here.
            this[ItemType.SCInput] = new object[] { PinType.Pin4 };
            this[ItemType.OneWire] = new object[] { SwitchType.ON, SwitchType.OFF };
            // The one-wire input may be Pin1 or Pin4, which is wider than the single Pin1 allowed
            // by NY3DB.
            this[ItemType.OneWireInput] = new object[] { PinType.Pin1, PinType.Pin4 };
            this[ItemType.VDD] = new object[] { VoltageType.V4_8, VoltageType.V6_9 };
            this[ItemType.PWM] = new object[] { PWMTypes.PWM10K, PWMTypes.PWM20K };
            this[ItemType.AntiNoise] = new object[] { SwitchType.ON, SwitchType.OFF };
            // Five feedback values, ending with Step1024.
            this[ItemType.InternlFeedback] = new object[] { InternalFeedbackType.OFF, InternalFeedbackType.Step1, InternalFeedbackType.Step100, InternalFeedbackType.Step200, InternalFeedbackType.Step1024 };
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.POPInterrupt] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.KeyPriority] = new object[] { KeyPriorityType.PowerOn, KeyPriorityType.Normal };
            this[ItemType.PauseResume] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.TableRandom] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.OKY1Sentence] = new object[] { OKYSentenceType.One, OKYSentenceType.Two };
            this[ItemType.LVR] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.INPUT, PinIoModeType.OUTPUT };
            this[ItemType.EL] = new object[] { PinTriggerMode1.ELLow, PinTriggerMode1.ELHigh };
            this[ItemType.UH] = new object[] { PinTriggerMode2.UHLow, PinTriggerMode2.UHHigh };
            this[ItemType.RI] = new object[] { PinTriggerMode3.RILow, PinTriggerMode3.RIHighZ };
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Debounce40ms, DebounceType.Debounce10ms };
            // The secondary debounce list is a separate array holding the same two values as the
            // primary one.
            this[ItemType.PIN_Debounce_2nd] = new object[] { DebounceType.Debounce40ms, DebounceType.Debounce10ms };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Secondary, PinTriggerFunciton.Normal };
            this[ItemType.Reset] = new object[] { OKYResetSwitch.OKYHoldOff, OKYResetSwitch.R_Begin };
            this[ItemType.PinInputType] = new object[] { PinInputType.PullHigh, PinInputType.None, PinInputType.PullLow, PinInputType.Sensor };
            // Three sink-current levels: 3, 5 and 9 mA.
            this[ItemType.SinkCurrent] = new object[] { SinkCurrentType.Current3mA, SinkCurrentType.Current5mA, SinkCurrentType.Current9mA };
            this[ItemType.PinOutputType] = new object[] { PinOutputType.PushPull, PinOutputType.SinkStandard, PinOutputType.SinkHigh, PinOutputType.SinkHighhd, PinOutputType.High, PinOutputType.Low, PinOutputType.PWM, PinOutputType.H_Bridge };
            // Twenty-eight speeds from F24000 down to F3800, the same sequence as the NY3DB list.
            this[ItemType.PlaySpeed] = new object[] { PlaySpeed.F24000, PlaySpeed.F20000, PlaySpeed.F17100, PlaySpeed.F15000, PlaySpeed.F13300, PlaySpeed.F12000, PlaySpeed.F10900, PlaySpeed.F10000, PlaySpeed.F9200, PlaySpeed.F8600, PlaySpeed.F8000, PlaySpeed.F7500, PlaySpeed.F7100, PlaySpeed.F6700, PlaySpeed.F6300, PlaySpeed.F6000, PlaySpeed.F5700, PlaySpeed.F5500, PlaySpeed.F5200, PlaySpeed.F5000, PlaySpeed.F4800, PlaySpeed.F4600, PlaySpeed.F4400, PlaySpeed.F4300, PlaySpeed.F4100, PlaySpeed.F4000, PlaySpeed.F3900, PlaySpeed.F3800 };
            // Reads PlaySpeed back through the getter, so this line and the next must follow the
            // PlaySpeed assignment.
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            // Thirteen factors, from Bit16 to Bit4.
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Bit16, VoiceEncodingFactor.Bit15, VoiceEncodingFactor.Bit14, VoiceEncodingFactor.Bit13, VoiceEncodingFactor.Bit12, VoiceEncodingFactor.Bit11, VoiceEncodingFactor.Bit10, VoiceEncodingFactor.Bit9, VoiceEncodingFactor.Bit8, VoiceEncodingFactor.Bit7, VoiceEncodingFactor.Bit6, VoiceEncodingFactor.Bit5, VoiceEncodingFactor.Bit4 };
            this[ItemType.StepInvert] = new object[] { StepInvertType.None, StepInvertType.Invert };
            // Four LVR voltages. This tree sets no PWMAntiNoise key.
            this[ItemType.LVRVoltage] = new object[] { VoltageType.V2_4, VoltageType.V2_3, VoltageType.V2_2, VoltageType.V2_1 };
        }
    }
}
