/*
 * Declares the option choices for the IxbeZo chip series. The constructor fills the OptionTree
 * indexer, keyed by ItemType, with an object array of the values allowed for each setting. Related
 * settings are set in loops over small ItemType arrays. Several entries are read back from ones
 * set earlier (Pins, PlaySpeed, MotorRecover1, Oky1Select, Oky1Input, VolumeSelectInputHigh), so
 * each source must be assigned before the lines that read it. The arrays are typed object so one
 * tree can hold counts, pins and enum values of many types side by side.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using VoiceEncodingFactor = Quaneno.Core.VoiceEncodingFactor;
namespace Quaneno.QSpeech.Core.Collection
{
     class OptionTree_IxbeZo : OptionTree
    {
        public OptionTree_IxbeZo()
        {
            // Count limits are stored as one-element arrays holding an int, not as a list of enum
            // choices.
            this[ItemType.MAXSectionCount] = new object[] { 256 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 256 };
            // Seven numbered pins plus ChipFactory.LAST_PIN, eight entries in all; many
            // pin-selection items below read this entry instead of listing the pins again.
            this[ItemType.Pins] = new object[] { PinType.P0, PinType.P1, PinType.P2, PinType.P3, PinType.P4, PinType.P5, PinType.P6, ChipFactory.LAST_PIN, };
            ItemType[] STEP_TABLE_TYPES = new ItemType[] { ItemType.StepTable1, ItemType.StepTable2, ItemType.StepTable3, ItemType.StepTable4, };
            object[] STEP_TABLE_OPTIONS = new object[] { StepTableType.NoUse, StepTableType.Use, };
            // Each of the four step tables is given the one STEP_TABLE_OPTIONS array created
            // above, whereas the switch loops below build a new array for every item.
            foreach (ItemType i in STEP_TABLE_TYPES)
                this[i] = STEP_TABLE_OPTIONS;

            // These limits are two-element arrays with equal values, unlike the single-value
            // limits above.
            this[ItemType.MAXSentenceCount] = new object[] { 256, 256 };
            this[ItemType.MAXStepCount] = new object[] { 5000, 5000 };
            // This model list repeats the IxbeZo entry in ChipSeriesCollection; a model added to
            // one list has to be added to the other as well.
            this[ItemType.ICBody] = new object[] { ICBody.NY5Q019A, ICBody.NY5Q020A, ICBody.NY5Q026A, ICBody.NY5Q039A
                                                   ,ICBody.NY5Q040A, ICBody.NY5Q046A, ICBody.NY5Q060A, ICBody.NY5Q079A
                                                   ,ICBody.NY5Q080A, ICBody.NY5Q092A, ICBody.NY5Q159A, ICBody.NY5Q160A
                                                   ,ICBody.NY5Q172A, ICBody.NY5Q342A };
            this[ItemType.Reset] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[ItemType.ModeSwitch] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // Reads the Pins entry assigned above; moving this line ahead of that assignment would
            // leave nothing to read.
            this[ItemType.ModeSwitchInput] = this[ItemType.Pins];

            this[ItemType.VDD] = new object[] { VoltageType.V3_6, VoltageType.V5_4, };
            this[ItemType.PWM] = new object[] { PWMTypes.High, PWMTypes.Normal, PWMTypes.Low, };
            ItemType[] SWITCH_TYPES = new ItemType[]
            {ItemType.PowerOnPlay,ItemType.PowerOnPlay_2nd,ItemType.PowerOnLoop,ItemType.POPInterrupt,ItemType.MatrixGnd,ItemType.TableRandom};

            // A new Enable/Disable array is built for each of the six items in SWITCH_TYPES.
            foreach (ItemType i in SWITCH_TYPES)
                this[i] = new object[] { SwitchType.Enable, SwitchType.Disable };
            ItemType[] PIN_TYPES = new ItemType[] 
            {ItemType.MotorRecover1_MotorOutput,ItemType.MotorRecover1_SeneorInput,ItemType.MotorRecover2_MotorOutput, ItemType.MotorRecover2_SeneorInput};

            // The motor output and sensor input items of both recover channels offer the same
            // choices as Pins.
            foreach (ItemType i in PIN_TYPES)
                this[i] = this[ItemType.Pins];
            this[ItemType.PullHigh_Resistor] = new object[] { ResistanceType.K1200, ResistanceType.K100, };
            this[ItemType.MotorRecover1] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // MotorRecover2, Oky2Select and Oky2Input are read from their first-channel entries,
            // so the second channel offers the same choices as the first and depends on those
            // lines running first.
            this[ItemType.MotorRecover2] = this[ItemType.MotorRecover1];
            this[ItemType.MotorRecover_RecoveringSignal] = new object[] { RecoverSignalType.Zero, RecoverSignalType.NReverse, RecoverSignalType.IReverse, };
            this[ItemType.Oky1Select] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[ItemType.Oky1Input] = this[ItemType.Pins];
            this[ItemType.Oky2Select] = this[ItemType.Oky1Select];
            this[ItemType.Oky2Input] = this[ItemType.Oky1Input];
            this[ItemType.MotorRecover_Time] = new object[] { TimeType.ms400, TimeType.ms500, TimeType.ms600, TimeType.ms700, };
            this[ItemType.PauseResume] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[ItemType.PauseResumeInput] = this[ItemType.Pins];
            // Thirteen combinations: P0 paired with each of P0 to P6 or with none, then P1 with P1
            // to P4, and finally NO_USE.
            this[ItemType.MatrixCombination] = new object[] { MatrixCombinationType.P0_P0, MatrixCombinationType.P0_P1, MatrixCombinationType.P0_P2, 
                MatrixCombinationType.P0_P3, MatrixCombinationType.P0_P4, MatrixCombinationType.P0_P5, MatrixCombinationType.P0_P6, MatrixCombinationType.P0_NOT_SELECT,
                MatrixCombinationType.P1_P1, MatrixCombinationType.P1_P2, MatrixCombinationType.P1_P3, MatrixCombinationType.P1_P4, MatrixCombinationType.NO_USE
            };
            this[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            this[ItemType.EL] = new object[] { PinTriggerMode1.Edge, PinTriggerMode1.Level };
            this[ItemType.UH] = new object[] { PinTriggerMode2.Unhold, PinTriggerMode2.Hold };
            this[ItemType.RI] = new object[] { PinTriggerMode3.Retrigger, PinTriggerMode3.Irretrigger };
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Focus, DebounceType.MediumHigh };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Play, PinTriggerFunciton.Stop };

            this[ItemType.PinInputType] = new object[] { PinInputType.NO_Toggle, PinInputType.NC_Toggle };
            ItemType[] ENABLE_DISABLE_SWITCH = new ItemType[] { ItemType.Toggle, ItemType.SentenceSeq, ItemType.LoopEnd, ItemType.LoopOnOff, ItemType.EdgeLoop, ItemType.TestMode, };
            foreach (ItemType i in ENABLE_DISABLE_SWITCH)
                this[i] = new object[] { SwitchType.Enable, SwitchType.Disable };

            this[ItemType.PWMSoundQuality] = new object[] { QualityType.Low, QualityType.High };
            this[ItemType.KeyTrigger] = new object[] { OutputInitialType.Low, OutputInitialType.High };
            this[ItemType.AudioOutputToBuzzer] = new object[] { SwitchType.Enable, SwitchType.Disable };
            this[ItemType.TestMode_Output] = this[ItemType.Pins];
            this[ItemType.PinOutputType] = new object[] { PinOutputType.CMOS, PinOutputType.N_Mos };
            // 41 rates from F24000 down to F4000 in steps of 500: 24000 minus 4000 is 20000, which
            // divided by 500 gives 40 steps, plus the starting value.
            this[ItemType.PlaySpeed] = new object[] { PlaySpeed.F24000, 
            PlaySpeed.F23500, PlaySpeed.F23000,PlaySpeed.F22500, PlaySpeed.F22000,PlaySpeed.F21500,
            PlaySpeed.F21000, PlaySpeed.F20500, PlaySpeed.F20000,PlaySpeed.F19500, PlaySpeed.F19000,
            PlaySpeed.F18500, PlaySpeed.F18000,PlaySpeed.F17500, PlaySpeed.F17000,PlaySpeed.F16500,
            PlaySpeed.F16000, PlaySpeed.F15500, PlaySpeed.F15000,PlaySpeed.F14500, PlaySpeed.F14000,
            PlaySpeed.F13500, PlaySpeed.F13000,PlaySpeed.F12500, PlaySpeed.F12000,PlaySpeed.F11500,
            PlaySpeed.F11000, PlaySpeed.F10500, PlaySpeed.F10000,PlaySpeed.F9500, PlaySpeed.F9000,
            PlaySpeed.F8500, PlaySpeed.F8000,PlaySpeed.F7500, PlaySpeed.F7000,PlaySpeed.F6500,
            PlaySpeed.F6000, PlaySpeed.F5500, PlaySpeed.F5000,  PlaySpeed.F4500,  
             PlaySpeed.F4000, };

            // Section and step speeds take the PlaySpeed list assigned just above, so they offer
            // exactly the same 41 rates.
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            // Thirteen factors in descending order, from Factor13 down to Factor1.
            this[ItemType.Factor] = new object[] { VoiceEncodingFactor.Factor13, VoiceEncodingFactor.Factor12, VoiceEncodingFactor.Factor11, VoiceEncodingFactor.Factor10,
                                                   VoiceEncodingFactor.Factor9, VoiceEncodingFactor.Factor8, VoiceEncodingFactor.Factor7, VoiceEncodingFactor.Factor6,
                                                   VoiceEncodingFactor.Factor5, VoiceEncodingFactor.Factor4, VoiceEncodingFactor.Factor3, VoiceEncodingFactor.Factor2,
                                                   VoiceEncodingFactor.Factor1,};
            this[ItemType.VolumeSelect] = new object[] { SwitchType.Enable, SwitchType.Disable };
            // The same eight pins as Pins, written out as a separate array rather than read from
            // that entry.
            this[ItemType.VolumeSelectInput] = new object[] { PinType.P0, PinType.P1, PinType.P2, PinType.P3, PinType.P4, PinType.P5, PinType.P6, ChipFactory.LAST_PIN, };
            // Sixteen levels from Low through High15, with Default5 in sixth place.
            this[ItemType.VolumeSelectInputHigh] = new object[] { VolumeType.Low, 
                                                    VolumeType.Low1,
                                                    VolumeType.Low2,
                                                    VolumeType.Low3,
                                                    VolumeType.Low4,
                                                    VolumeType.Default5,
                                                    VolumeType.High6,
                                                      VolumeType.High7,
                                                     VolumeType.High8,
                                            VolumeType.High9,
                                                 VolumeType.High10,
                                             VolumeType.High11,
                                                      VolumeType.High12,
                                             VolumeType.High13,
                                                     VolumeType.High14,
                                             VolumeType.High15 };
            // The low input reads the high input's entry, so both offer the same sixteen levels.
            this[ItemType.VolumeSelectInputLow] = this[ItemType.VolumeSelectInputHigh];

        }
    }
}
