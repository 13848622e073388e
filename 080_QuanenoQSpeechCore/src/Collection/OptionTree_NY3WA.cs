/*
 * Lists the values each NY3WA setting may take: the constructor maps each ItemType it sets to an
 * object array of allowed choices, and one-element arrays hold fixed limits such as counts. Some
 * entries reuse shared static lists on OptionTree, and the section and step speed items copy the
 * PlaySpeed entry, so they depend on it being assigned first.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Collection {
    internal class OptionTree_NY3WA : OptionTree {
        public OptionTree_NY3WA() {
            // Fixed upper limits are stored as one-element arrays so they fit the same object[]
            // slot as choice lists; NY3WA allows 500 sections and 500 mute sections.
            this[ItemType.MAXSectionCount] = new object[] { 500 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 500 };

            // Five pins are offered; CollectionText_NY3WA has labels for OKY_O3, IOPin1 and
            // IOPin2.
            this[ItemType.Pins] = new object[] { PinType.OKY_O3, PinType.OKY_O5, PinType.IOPin1, PinType.IOPin2, PinType.OUT3 };

            this[ItemType.Sentence] = new object[] { StepTableType.Step };
            this[ItemType.Sentence_Page2] = new object[] { StepTableType.Step };
            // 128 sentences and 1530 steps are the NY3WA limits, each held as the single array
            // element.
            this[ItemType.MAXSentenceCount] = new object[] { 128 };
            this[ItemType.MAXStepCount] = new object[] { 1530 };
            // These are the same five bodies that both encoding tables of RomSizeCollection_NY3WA
            // list.
            this[ItemType.ICBody] = new object[]{ ICBody.NY3W010A, ICBody.NY3W016A, ICBody.NY3W035A, ICBody.NY3W065A, ICBody.NY3W087A };
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.ModeSwitch] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.VDD] = new object[] { VoltageType.V2_4V, VoltageType.V3_3V };
            this[ItemType.PWM] = new object[] { PWMTypes.Positive, PWMTypes.Negative };
            this[ItemType.AntiNoise] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.InternlFeedback] = new object[] { InternalFeedbackType.Clean, InternalFeedbackType.LessClean };
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF }; ;
            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.POPInterrupt] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.KeyPriority] = new object[] { KeyPriorityType.OKY, KeyPriorityType.IO1 };
            this[ItemType.PauseResume] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.TableRandom] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.LVR] = new object[] { SwitchType.ON, SwitchType.OFF };
            // These two values are the cases RomSizeCollection_NY3WA.GetROMSize distinguishes:
            // BIT5 selects the NY3DB-based table, and BIT4 selects the plain one.
            this[ItemType.EncodeType] = new object[] { AudioEncodeType.BIT4, AudioEncodeType.BIT5 };
            this[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            this[ItemType.EL] = new object[] { PinTriggerMode1.IO1_IO2, PinTriggerMode1.OUT3 };
            this[ItemType.UH] = new object[] { PinTriggerMode2.IO1, PinTriggerMode2.IO2 };
            this[ItemType.RI] = new object[] { PinTriggerMode3.IO2, PinTriggerMode3.CTRL };
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.ms_8, DebounceType.ms_16 };
            this[ItemType.PIN_Debounce_2nd] = new object[] { DebounceType.ms_8, DebounceType.ms_16 };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.StepPlay, PinTriggerFunciton.StepLoop };
            this[ItemType.Reset] = new object[] { OKYResetSwitch.OKY_O3, OKYResetSwitch.IO1 };
            this[ItemType.PinInputType] = new object[] { PinInputType.Pull_Low, PinInputType.Floating, PinInputType.Kyes_Scan1, PinInputType.Kyes_Scan2 };
            this[ItemType.SinkCurrent] = new object[] { SinkCurrentType.mA_6, SinkCurrentType.mA_8, SinkCurrentType.mA_12 };
            // Shared static list on OptionTree rather than a chip-specific array.
            this[ItemType.PinOutputType] = OptionTree.PinOutputTypes;
            // 28 speeds, in descending order from F24000 to F3800; the two lines below reuse this
            // entry.
            this[ItemType.PlaySpeed] = new object[] { PlaySpeed.F24000, PlaySpeed.F20000, PlaySpeed.F17100, PlaySpeed.F15000, PlaySpeed.F13300, PlaySpeed.F12000, PlaySpeed.F10900, PlaySpeed.F10000, PlaySpeed.F9200, PlaySpeed.F8600, PlaySpeed.F8000, PlaySpeed.F7500, PlaySpeed.F7100, PlaySpeed.F6700, PlaySpeed.F6300, PlaySpeed.F6000, PlaySpeed.F5700, PlaySpeed.F5500, PlaySpeed.F5200, PlaySpeed.F5000, PlaySpeed.F4800, PlaySpeed.F4600, PlaySpeed.F4400, PlaySpeed.F4300, PlaySpeed.F4100, PlaySpeed.F4000, PlaySpeed.F3900, PlaySpeed.F3800 };
            // Reads back the PlaySpeed entry, so this line must stay below it; PlaySpeed,
            // SectionPlaySpeed and StepPlaySpeed then offer the same speeds.
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.Factor] = OptionTree.Factors;
            this[ItemType.StepInvert] = new object[] { StepInvertType.None, StepInvertType.Invert };
            // Four LVR voltage choices, highest first, kept separate from the two VDD choices
            // above.
            this[ItemType.LVRVoltage] = new object[] { VoltageType.V2_4V, VoltageType.V2_3V, VoltageType.V2_2V, VoltageType.V2_1V };
            this[ItemType.PWMAntiNoise] = new object[] { Decibel._0dB, Decibel._30dB, Decibel._60dB };
        }
    }
}
