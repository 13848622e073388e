/*
 * Fills an option tree, through the indexer inherited from OptionTree, with the allowed choices
 * for each ItemType setting. Each choice list is an object[] of enum members or integers. All of
 * the work is done in the constructor, and most keys are independent assignments. The exception is
 * the two play-speed keys, which copy the PlaySpeed list after it has been stored. This tree has
 * the widest lists of the three shown: five pins, four step tables, 24 IC bodies and a
 * PWMAntiNoise key.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;

    /// <summary>
    /// Declares no fields of its own, so an instance's contents are exactly what the constructor
    /// stores.
    /// </summary>
    internal class OptionTree_NY3DB : OptionTree
    {
        public OptionTree_NY3DB()
        {
            // The section limits hold one integer, 500, wrapped in a one-element array so they
            // have the same object[] shape as every other key.
            this[ItemType.MAXSectionCount] = new object[] { 500 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 500 };
            // Five pins are offered here. The feature input lists further down (sensor, SC, mode
            // switch, one-wire, toggle key) only use pins from these five.
            this[ItemType.Pins] = new object[] { PinType.Pin1, PinType.Pin4, PinType.Pin4O, PinType.Pin2, PinType.Pin3 };
            // The same array object is passed to all four StepTable keys. If one table needs
            // different choices, give it its own new array rather than editing this one.
            object[] objArray1 = new object[] { StepTableType.Step, StepTableType.StepDropOut };
            this[ItemType.StepTable4] = objArray1;
            this[ItemType.StepTable3] = objArray1;
            this[ItemType.StepTable2] = objArray1;
            this[ItemType.StepTable1] = objArray1;
            // Unlike the one-entry section limits, MAXSentenceCount and MAXStepCount each carry
            // two equal entries (64, 64 and 1530, 1530). Keep both positions when changing a
            // limit.
            this[ItemType.MAXSentenceCount] = new object[] { 64, 64 };
            this[ItemType.MAXStepCount] = new object[] { 1530, 1530 };
            // Twenty-four bodies: twelve NY3P parts with J or C suffixes, followed by twelve NY3D
            // parts that all end in C.
            this[ItemType.ICBody] = new object[] { ICBody.NY3P005J, ICBody.NY3P010J, ICBody.NY3P016C, ICBody.NY3P016J, ICBody.NY3P035C, ICBody.NY3P035J, ICBody.NY3P065C, ICBody.NY3P065J, ICBody.NY3P087C, ICBody.NY3P087J, ICBody.NY3P115C, ICBody.NY3P115J, ICBody.NY3D005C, ICBody.NY3D010C, ICBody.NY3D016C, ICBody.NY3D021C, ICBody.NY3D032C, ICBody.NY3D043C, ICBody.NY3D054C, ICBody.NY3D065C, ICBody.NY3D076C, ICBody.NY3D087C, ICBody.NY3D100C, ICBody.NY3D115C };
            this[ItemType.MotorRecover] = new object[] { SwitchType.ON, SwitchType.OFF };
            // The motor-recover sensor input can use Pin4 or Pin3, both taken from the Pins list
            // above.
            this[ItemType.MotorRecover_SeneorInput] = new object[] { PinType.Pin4, PinType.Pin3 };
            this[ItemType.MotorRecover_RecoveringSignal] = new object[] { RecoverSignalType.Level, RecoverSignalType.Pulse50ms, RecoverSignalType.Pulse100ms };
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.ToggleKey] = new object[] { PinType.Pin1 };
            this[ItemType.SC] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.SCInput] = new object[] { PinType.Pin4, PinType.Pin3 };
            this[ItemType.ModeSwitch] = new object[] { SwitchType.ON, SwitchType.OFF };
            // The mode switch input offers Pin4O, whereas the SC input and the motor-recover
            // sensor input offer Pin4. Pin4O and Pin4 are separate entries in Pins.
            this[ItemType.ModeSwitchInput] = new object[] { PinType.Pin4O, PinType.Pin3 };
            this[ItemType.OneWire] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.OneWireInput] = new object[] { PinType.Pin1 };
            this[ItemType.VDD] = new object[] { VoltageType.V4_8, VoltageType.V6_9 };
            this[ItemType.PWM] = new object[] { PWMTypes.PWM10K, PWMTypes.PWM20K };
            this[ItemType.AntiNoise] = new object[] { SwitchType.ON, SwitchType.OFF };
            // This tree offers four feedback values and stops at Step200; the NY3PD and NY3PE
            // trees add Step1024.
            this[ItemType.InternlFeedback] = new object[] { InternalFeedbackType.OFF, InternalFeedbackType.Step1, InternalFeedbackType.Step100, InternalFeedbackType.Step200 };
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
            // EL, UH and RI each offer two trigger-mode values, each drawn from its own enum.
            this[ItemType.EL] = new object[] { PinTriggerMode1.ELLow, PinTriggerMode1.ELHigh };
            this[ItemType.UH] = new object[] { PinTriggerMode2.UHLow, PinTriggerMode2.UHHigh };
            this[ItemType.RI] = new object[] { PinTriggerMode3.RILow, PinTriggerMode3.RIHighZ };
            // The primary and secondary debounce keys get separate arrays with the same two
            // values, 40 ms first and 10 ms second.
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Debounce40ms, DebounceType.Debounce10ms };
            this[ItemType.PIN_Debounce_2nd] = new object[] { DebounceType.Debounce40ms, DebounceType.Debounce10ms };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Secondary, PinTriggerFunciton.Normal };
            this[ItemType.Reset] = new object[] { OKYResetSwitch.OKYHoldOff, OKYResetSwitch.R_Begin };
            this[ItemType.PinInputType] = new object[] { PinInputType.PullHigh, PinInputType.None, PinInputType.PullLow, PinInputType.Sensor };
            this[ItemType.SinkCurrent] = new object[] { SinkCurrentType.Current3mA, SinkCurrentType.Current5mA, SinkCurrentType.Current9mA };
            // Eight output kinds are offered, from PushPull through H_Bridge.
            this[ItemType.PinOutputType] = new object[] { PinOutputType.PushPull, PinOutputType.SinkStandard, PinOutputType.SinkHigh, PinOutputType.SinkHighhd, PinOutputType.High, PinOutputType.Low, PinOutputType.PWM, PinOutputType.H_Bridge };
            // Twenty-eight speeds, ordered from F24000 down to F3800.
            this[ItemType.PlaySpeed] = new object[] { PlaySpeed.F24000, PlaySpeed.F20000, PlaySpeed.F17100, PlaySpeed.F15000, PlaySpeed.F13300, PlaySpeed.F12000, PlaySpeed.F10900, PlaySpeed.F10000, PlaySpeed.F9200, PlaySpeed.F8600, PlaySpeed.F8000, PlaySpeed.F7500, PlaySpeed.F7100, PlaySpeed.F6700, PlaySpeed.F6300, PlaySpeed.F6000, PlaySpeed.F5700, PlaySpeed.F5500, PlaySpeed.F5200, PlaySpeed.F5000, PlaySpeed.F4800, PlaySpeed.F4600, PlaySpeed.F4400, PlaySpeed.F4300, PlaySpeed.F4100, PlaySpeed.F4000, PlaySpeed.F3900, PlaySpeed.F3800 };
            // These two lines read PlaySpeed back through the getter, so they must stay after the
            // PlaySpeed assignment above. Moved earlier, they would pick up whatever the getter
            // returned before that list was stored.
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            // Thirteen encoding factors, from Bit16 down to Bit4.
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Bit16, VoiceEncodingFactor.Bit15, VoiceEncodingFactor.Bit14, VoiceEncodingFactor.Bit13, VoiceEncodingFactor.Bit12, VoiceEncodingFactor.Bit11, VoiceEncodingFactor.Bit10, VoiceEncodingFactor.Bit9, VoiceEncodingFactor.Bit8, VoiceEncodingFactor.Bit7, VoiceEncodingFactor.Bit6, VoiceEncodingFactor.Bit5, VoiceEncodingFactor.Bit4 };
            this[ItemType.StepInvert] = new object[] { StepInvertType.None, StepInvertType.Invert };
            // The LVR voltages V2_4 to V2_1 are a separate list from the VDD choices V4_8 and
            // V6_9.
            this[ItemType.LVRVoltage] = new object[] { VoltageType.V2_4, VoltageType.V2_3, VoltageType.V2_2, VoltageType.V2_1 };
            // Of the three trees shown, only this one sets a PWMAntiNoise key: Silence, 30 and 60
            // decibels.
            this[ItemType.PWMAntiNoise] = new object[] { Decibel.Silence, Decibel.Decibel_30, Decibel.Decibel_60 };
        }
    }
}
