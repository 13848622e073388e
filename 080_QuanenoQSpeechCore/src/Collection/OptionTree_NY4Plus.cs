/*
 * Lists the allowed values for each NY4Plus setting, keyed by ItemType, with one- or two-element
 * arrays for fixed limits. Many input and output items reuse the Pins array or copy another entry
 * through the indexer. Two chained assignments give several items a single array. The order of the
 * lines therefore decides what each item ends with: SentenceSeq and LoopEnd are set twice and keep
 * only their later ON/OFF values.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Collection {
    internal class OptionTree_NY4Plus : OptionTree {
        public OptionTree_NY4Plus() {
            // 256 sections and 256 mute sections, each held as a one-element limit array.
            this[ItemType.MAXSectionCount] = new object[] { 256 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 256 };

            // Seven port pins plus ChipFactory.LAST_PIN. ModeSwitchInput, the motor-recover output
            // and sensor pins, both Oky inputs, PauseResumeInput and TestMode_Output all reuse
            // this entry.
            this[ItemType.Pins] = new object[]{ PinType.P00,
                                                PinType.P01,
                                                PinType.P02,
                                                PinType.P03,
                                                PinType.P10,
                                                PinType.P11,
                                                PinType.P12,
                                                ChipFactory.LAST_PIN };

            
            // A chained assignment evaluates the array once and stores that single instance for
            // all four items. SentenceSeq and LoopEnd are overwritten with ON/OFF lists further
            // down, so only Sentence and Sentence_Page2 keep the Table_S/Table_S1 choices.
            this[ItemType.Sentence] =
            this[ItemType.Sentence_Page2] =
            this[ItemType.SentenceSeq] =
            this[ItemType.LoopEnd] =new object[] { StepTableType.Table_S,
                                                   StepTableType.Table_S1
            };

            // Each array holds two equal limits, the same count as the two step tables listed
            // above.
            this[ItemType.MAXSentenceCount] = new object[] { 256, 256 };
            this[ItemType.MAXStepCount] =  new object[] { 5000, 5000 };

            // Ten bodies; RomSizeCollection_NY4Plus also has NY4Q061A, NY4Q093A and NY4Q173A,
            // which are not offered here.
            this[ItemType.ICBody] = new object[]{ ICBody.NY4Q020A, ICBody.NY4Q026A, ICBody.NY4Q040A, ICBody.NY4Q046A, ICBody.NY4Q060A,
                                             ICBody.NY4Q080A, ICBody.NY4Q092A, ICBody.NY4Q160A, ICBody.NY4Q172A, ICBody.NY4Q342A };


            // Reset is a plain ON/OFF switch here, whereas in OptionTree_NY3WA it is a choice
            // between OKY_O3 and IO1.
            this[ItemType.Reset] = new object[]{
                SwitchType.ON,
                SwitchType.OFF
            };

            this[ItemType.ModeSwitch] = new object[]{ SwitchType.ON, SwitchType.OFF };
            // Copies the Pins entry, so it must stay below the Pins assignment.
            this[ItemType.ModeSwitchInput] = this[ItemType.Pins];
            this[ItemType.VDD] = new object[] { VoltageType.V2_4V, VoltageType.V3_3V };
            // Adds DAC as a third PWM choice beyond the NY3WA pair.
            this[ItemType.PWM] = new object[] { PWMTypes.Positive, PWMTypes.Negative, PWMTypes.DAC };
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF }; ;
            // The second power-on-play item offers exactly the PowerOnPlay choices.
            this[ItemType.PowerOnPlay_2nd] = this[ItemType.PowerOnPlay];
            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.POPInterrupt] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.MatrixGnd] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.TableRandom] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.PullHigh_Resistor] = new object[] { ResistanceType.K1200, ResistanceType.K100 };
            this[ItemType.MotorRecover1] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.MotorRecover1_MotorOutput] = this[ItemType.Pins];
            this[ItemType.MotorRecover1_SeneorInput] = this[ItemType.Pins];
            // The second motor-recover group mirrors the first: its switch, output pins and sensor
            // pins are all read from the MotorRecover1 entries, which must therefore be set above.
            this[ItemType.MotorRecover2] = this[ItemType.MotorRecover1];
            this[ItemType.MotorRecover2_MotorOutput] = this[ItemType.MotorRecover1_MotorOutput];
            this[ItemType.MotorRecover2_SeneorInput] = this[ItemType.MotorRecover1_SeneorInput];
            // Three recovering-signal choices; the times used with it come from MotorRecover_Time
            // below, four steps from _400ms to _700ms.
            this[ItemType.MotorRecover_RecoveringSignal] = new object[] { RecoverSignalType.None, RecoverSignalType.MilliSeconds, RecoverSignalType.UntilRelease };
            this[ItemType.Oky1Select] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.Oky1Input] = this[ItemType.Pins];
            // The second OKY pair copies the first, so Oky1Select and Oky1Input must be assigned
            // before these lines.
            this[ItemType.Oky2Select] = this[ItemType.Oky1Select];
            this[ItemType.Oky2Input] = this[ItemType.Oky1Input];
            this[ItemType.MotorRecover_Time] = new object[] { TimeType._400ms, TimeType._500ms, TimeType._600ms, TimeType._700ms };
            this[ItemType.PauseResume] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.PauseResumeInput] = this[ItemType.Pins];
            // Shared static list on OptionTree.
            this[ItemType.MatrixCombination] = OptionTree.MatrixCombinations;
            this[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            // EL, UH and RI take different members of their trigger enums than in
            // OptionTree_NY3WA, so each chip tree defines its own choices for these items.
            this[ItemType.EL] = new object[] { PinTriggerMode1.Low, PinTriggerMode1.High };
            this[ItemType.UH] = new object[] { PinTriggerMode2.Once, PinTriggerMode2.TwiceWithin300ms };
            this[ItemType.RI] = new object[] { PinTriggerMode3.P00, PinTriggerMode3.ChangeFromLowToHigh };
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.ms_8, DebounceType.ms_16 };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.One_Shot, PinTriggerFunciton.Loop };
            this[ItemType.PinInputType] = new object[] { PinInputType.Low_To_One_way, PinInputType.Scan_1 };
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };
            // Overwrites the step-table array that the chained assignment above stored for
            // SentenceSeq; the next line does the same for LoopEnd, so both end as ON/OFF
            // switches.
            this[ItemType.SentenceSeq] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.LoopEnd] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.LoopOnOff] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.EdgeLoop] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.TestMode] = new object[] { SwitchType.ON, SwitchType.OFF };
            // CollectionText_NY4Plus supplies the label for High.
            this[ItemType.PWMSoundQuality] = new object[]{
                QualityType.Normal,
                QualityType.High
            };
            this[ItemType.KeyTrigger] = new object[] { OutputInitialType.Positive, OutputInitialType.Negative };
            this[ItemType.AudioOutputToBuzzer] = new object[] { SwitchType.ON, SwitchType.OFF };
            this[ItemType.TestMode_Output] = this[ItemType.Pins];
            // Chip-specific CMOS/PWM list instead of the shared OptionTree.PinOutputTypes that
            // NY3WA uses.
            this[ItemType.PinOutputType] = new object[]{

                PinOutputType.CMOS,
                PinOutputType.PWM
            };
            // 41 speeds from F24000 down to F4000, stepping by 500 in the member names;
            // SectionPlaySpeed and StepPlaySpeed below copy this entry.
            this[ItemType.PlaySpeed] = new object[]{
                PlaySpeed.F24000,
                PlaySpeed.F23500,
                PlaySpeed.F23000,
                PlaySpeed.F22500,
                PlaySpeed.F22000,
                PlaySpeed.F21500,
                PlaySpeed.F21000,
                PlaySpeed.F20500,
                PlaySpeed.F20000,
                PlaySpeed.F19500,
                PlaySpeed.F19000,
                PlaySpeed.F18500,
                PlaySpeed.F18000,
                PlaySpeed.F17500,
                PlaySpeed.F17000,
                PlaySpeed.F16500,
                PlaySpeed.F16000,
                PlaySpeed.F15500,
                PlaySpeed.F15000,
                PlaySpeed.F14500,
                PlaySpeed.F14000,
                PlaySpeed.F13500,
                PlaySpeed.F13000,
                PlaySpeed.F12500,
                PlaySpeed.F12000,
                PlaySpeed.F11500,
                PlaySpeed.F11000,
                PlaySpeed.F10500,
                PlaySpeed.F10000,
                PlaySpeed.F9500,
                PlaySpeed.F9000,
                PlaySpeed.F8500,
                PlaySpeed.F8000,
                PlaySpeed.F7500,
                PlaySpeed.F7000,
                PlaySpeed.F6500,
                PlaySpeed.F6000,
                PlaySpeed.F5500,
                PlaySpeed.F5000,
                PlaySpeed.F4500,
                PlaySpeed.F4000
      };
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            // Same shared factor list as NY3WA.
            this[ItemType.Factor] = OptionTree.Factors;
            this[ItemType.VolumeSelect] = new object[] { SwitchType.ON, SwitchType.OFF };
            // Holds the same members as Pins but as its own array, rather than a read of the Pins
            // entry like the other pin items.
            this[ItemType.VolumeSelectInput] = new object[]{ PinType.P00,
                                                             PinType.P01,
                                                             PinType.P02,
                                                             PinType.P03,
                                                             PinType.P10,
                                                             PinType.P11,
                                                             PinType.P12,
                                                             ChipFactory.LAST_PIN };

            // The chained assignment gives High and Low one shared array of 16 volume choices.
            // _Neg15Db sits last, after _120Db rather than in numeric order, so its zero-based
            // position is 15.
            this[ItemType.VolumeSelectInputHigh] =
            this[ItemType.VolumeSelectInputLow] = new object[] { VolumeType._0Db,
                                                                 VolumeType._15Db,
                                                                 VolumeType._20Db,
                                                                 VolumeType._25Db,
                                                                 VolumeType._30Db,
                                                                 VolumeType._35Db,
                                                                 VolumeType._40Db,
                                                                 VolumeType._45Db,
                                                                 VolumeType._50Db,
                                                                 VolumeType._55Db,
                                                                 VolumeType._60Db,
                                                                 VolumeType._70Db,
                                                                 VolumeType._80Db,
                                                                 VolumeType._100Db,
                                                                 VolumeType._120Db,
                                                                 VolumeType._Neg15Db };
        }
    }
}
