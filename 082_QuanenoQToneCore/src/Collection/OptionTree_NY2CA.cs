/*
 * Builds the option table for the NY2CA target: each ItemType key is given an object array of the
 * values that option may take, such as pin letters, on/off switches, IC bodies, play speeds and
 * tempos. All entries are written in the constructor, so an instance is fully populated as soon as
 * it is built. Several keys reuse a list by reading an earlier key back through the indexer, so
 * each of those reads must stay below the write it depends on. The limit keys hold one number each
 * instead of a list of choices.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Collection
{
    internal class OptionTree_NY2CA : OptionTree
    {
        public OptionTree_NY2CA()
        {
            // The section and mute-section limits are 128 here, against 8 in the NY2DA tree.
            this[ItemType.MAXSectionCount] = new object[] { 128 };
            this[ItemType.MAXMuteSectionCount] = new object[] { 128 };
            // Six pins, A to F, with A and F placed ahead of B to E; the key lists further down
            // use letters from this set.
            this[ItemType.Pins] = new object[] { PinType.A, PinType.F, PinType.B, PinType.C, PinType.D, PinType.E };
            // One array instance is shared by three keys through chained assignment, so mutating
            // its contents through any one key changes all three.
            this[ItemType.LevelSequential_MotorSpeed] =
                this[ItemType.LevelSequential_AdvanceTimer] =
                this[ItemType.PatchSetting] =
                    new object[] { StepTableType.Step, StepTableType.Sentence};
            // The same chained form gives all four sentence keys one OKY1/OKY2 array.
            this[ItemType.Sentence] = this[ItemType.Sentence_Page2] =
                this[ItemType.SentenceType] = this[ItemType.SentenceType_2nd] = new object[] { StepTableType.OKY1, StepTableType.OKY2 };
            // Two count values sit beside the two sentence tables, OKY1 and OKY2; NY2DA pairs its
            // single Main table with a single count of 1.
            this[ItemType.MAXSentenceCount] = new object[] { 64, 64 };
            // The step limit is 512, against 16 in the NY2DA tree.
            this[ItemType.MAXStepCount] = new object[] { 512 };
            // NY2P010A comes first, followed by five NY2C bodies; the NY2DA list also begins with
            // NY2P010A.
            this[ItemType.ICBody] = new object[] { ICBody.NY2P010A, ICBody.NY2C001A, ICBody.NY2C003A, ICBody.NY2C005A, ICBody.NY2C008A, ICBody.NY2C010A };
            this[ItemType.VDD] = new object[] { VoltageType.Volt3_0, VoltageType.Volt5_0 };
            this[ItemType.PWM] = new object[] { PWMTypes._4Bit, PWMTypes._5Bit };
            this[ItemType.LVR] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.PowerOnLoop] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.AlarmSnooze] = new object[] { SwitchType.On, SwitchType.Off };
            // Snooze can be keyed only from pin B or pin C.
            this[ItemType.AlarmSnoozeKey] = new object[] { PinType.B, PinType.C };
            this[ItemType.AlarmLoop] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.ModeSwitch] = new object[] { SwitchType.On, SwitchType.Off };
            // The mode switch reads its input from pin C or pin E only.
            this[ItemType.ModeSwitchInput] = new object[] { PinType.C, PinType.E };
            this[ItemType.POP_ModeSwitch] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.VoiceSelect] = new object[] { SwitchType.On, SwitchType.Off };
            // This reads VoiceSelect back through the indexer, so it must stay below that write.
            // The _2nd keys for Toggle, LoopOnOff, EdgeLoop, LevelSequential and InternalFeedback
            // below follow the same read-after-write order.
            this[ItemType.VoiceSelect_2nd] = this[ItemType.VoiceSelect];
            this[ItemType.Toggle] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.Toggle_2nd] = this[ItemType.Toggle];

            this[ItemType.ToggleKey] = new object[] { PinType.A, PinType.B, PinType.C, PinType.D };
            // The second toggle list drops A and B in favour of F and E but keeps C and D, so C
            // and D appear in both toggle key lists.
            this[ItemType.ToggleKey_2nd] = new object[] { PinType.F, PinType.C, PinType.D, PinType.E };

            this[ItemType.LoopOnOff] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.LoopOnOff_2nd] = this[ItemType.LoopOnOff];
            this[ItemType.EdgeLoop] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.EdgeLoop_2nd] = this[ItemType.EdgeLoop];
            this[ItemType.LoopEnd] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.LoopEnd_2nd] = this[ItemType.LoopEnd];
            this[ItemType.NoiseTrigger] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.LevelSequential] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.LevelSequential_2nd] = this[ItemType.LevelSequential];
            this[ItemType.InternalFeedback] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.InternalFeedback_2nd] = this[ItemType.InternalFeedback];

            this[ItemType.InternalFeedbackKey] = new object[] { PinType.A, PinType.B, PinType.C };
            // The two feedback key lists, A/B/C and F/D/E, share no pin and together cover all six
            // pins.
            this[ItemType.InternalFeedbackKey_2nd] = new object[] { PinType.F, PinType.D, PinType.E };
            this[ItemType.MotorRecover1] = new object[] { SwitchType.On, SwitchType.Off };

            // Motor recover 1 drives only pin B and senses on F or D. Motor recover 2, set below,
            // drives C and senses on E.
            this[ItemType.MotorRecover1_MotorOutput] = new object[] { PinType.B };
            this[ItemType.MotorRecover1_SeneorInput] = new object[] { PinType.F, PinType.D };
            this[ItemType.MotorRecover1_RecoveringSignal] = new object[] { RecoverSignalType.Output0, RecoverSignalType.Output1, RecoverSignalType.Output1HL };

            // This reads back the MotorRecover1 switch list, so it depends on that key being
            // written above.
            this[ItemType.MotorRecover2] = this[ItemType.MotorRecover1];
            this[ItemType.MotorRecover2_MotorOutput] = new object[] { PinType.C };
            this[ItemType.MotorRecover2_SeneorInput] = new object[] { PinType.E };
            // Both recover channels offer the same three recovering-signal choices, read back from
            // the first channel's entry.
            this[ItemType.MotorRecover2_RecoveringSignal] = this[ItemType.MotorRecover1_RecoveringSignal];

            // Four recover-time choices.
            this[ItemType.MotorRecover_Time] = new object[] { TimeType._0400sec, TimeType._0500sec, TimeType._0600sec, TimeType._0700sec };
            // The matrix columns each pin's matrix ranges are keyed by: VDD, D (IO3) and E (IO4),
            // as the bin's matrix sentences and the project file's mtx names pair them.
            this[ItemType.MatrixSentenceRange] = this[ItemType.MatrixSentenceRange_2nd] = new object[] { PinType.VDD, PinType.D, PinType.E };
            // Seven matrix combination choices are offered.
            this[ItemType.MatrixCombination] = new object[] { MatrixCombinationType.R_0_L_1, MatrixCombinationType.R_1_L_0, MatrixCombinationType.R_2_L_2, MatrixCombinationType.R_5_L_5, MatrixCombinationType.R_6_L_6, MatrixCombinationType.R_9_L_9, MatrixCombinationType.R_10_L_10 };

            // A chained assignment hands both keys one array, with None first and then pins D and
            // E.
            this[ItemType.LevelSequential_SensorInput] =
                this[ItemType.LevelSequential_MotorOutput] =
                    new object[] { PinType.None, PinType.D, PinType.E };
            // Sixteen speeds, ordered by the number in their names from 12010 down to 4270; the
            // NY2DA tree lists the same sixteen.
            this[ItemType.PlaySpeed] = new object[] { 
                PlaySpeed.F12010, PlaySpeed.F10760, PlaySpeed.F9730, PlaySpeed.F8900, 
                PlaySpeed.F8030, PlaySpeed.F7460, PlaySpeed.F6950, PlaySpeed.F6520, 
                PlaySpeed.F6080, PlaySpeed.F5750, PlaySpeed.F5440, PlaySpeed.F5180, 
                PlaySpeed.F4860, PlaySpeed.F4650, PlaySpeed.F4450, PlaySpeed.F4270 };

            // Twenty-five tempos, ordered by the number in their names from 234 down to 59.
            this[ItemType.PlayTempo] = new object[] 
            { 
                PlayTempo.F234,PlayTempo.F208,PlayTempo.F188,
                PlayTempo.F170,PlayTempo.F156,PlayTempo.F144,
                PlayTempo.F134,PlayTempo.F125,PlayTempo.F117,
                PlayTempo.F110,PlayTempo.F104,PlayTempo.F99,
                PlayTempo.F94,PlayTempo.F89,PlayTempo.F85,
                PlayTempo.F82,PlayTempo.F78,PlayTempo.F75,
                PlayTempo.F72,PlayTempo.F69,PlayTempo.F67,
                PlayTempo.F65,PlayTempo.F63,PlayTempo.F60,PlayTempo.F59
            };

            // Thirteen signals, including LED_SinkSignal_160, which the NY2DA list leaves out.
            this[ItemType.StepOutputSignal] = new object[] { 
                StepOutputSignalType.None,
                StepOutputSignalType.Busy_HighActive,
                StepOutputSignalType.Busy_LowActive,
                StepOutputSignalType.Stop_HighPulse,
                StepOutputSignalType.Stop_LowPulse,
                StepOutputSignalType.LED_SinkSignal_20,
                StepOutputSignalType.LED_SinkSignal_40,
                StepOutputSignalType.LED_SinkSignal_80,
                StepOutputSignalType.LED_SinkSignal_160,
                StepOutputSignalType.LED_DynamicSinkSignal_12,
                StepOutputSignalType.LED_DynamicSinkSignal_34,
                StepOutputSignalType.QLED,StepOutputSignalType.QIO};

            // The step and section speed and tempo keys read back PlaySpeed and PlayTempo, so
            // these four lines must stay below both of those writes.
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];
            this[ItemType.StepPlayTempo] = this[ItemType.PlayTempo];
            this[ItemType.SectionPlayTempo] = this[ItemType.PlayTempo];
            // Steps get four envelope lengths; the top-level EnvelopeLength further down offers
            // only the first two.
            this[ItemType.StepEnvelopeLength] = new object[] { EnvelopeLengthType._1Add, EnvelopeLengthType._1Add2, EnvelopeLengthType._1Add4, EnvelopeLengthType._1Add8 };
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.FallingEdge, PinTriggerFunciton.RisingEdge };
            // Two reset choices: Output or ExOR.
            this[ItemType.Reset] = new object[] { OKYResetSwitch.Output, OKYResetSwitch.ExOR };
            // The directions the NY2C rules set, and the trigger modes the window names (Edge/Level,
            // Unhold/Hold, Retrigger/Irretrigger), in the order of the NY2A and NY2B lists.
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.Output };
            this[ItemType.EL] = new object[] { PinTriggerMode1.Edge, PinTriggerMode1.Level };
            this[ItemType.UH] = new object[] { PinTriggerMode2.Unhold, PinTriggerMode2.Hold };
            this[ItemType.RI] = new object[] { PinTriggerMode3.Retrigger, PinTriggerMode3.Irretrigger };
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.NoDebounceFunction, DebounceType.Debounce };
            this[ItemType.PinInputType] = new object[] { PinInputType.Floating, PinInputType.Input, PinInputType.Input2, PinInputType.NPN };
            // Ten output types, including ComboD, which NY2DA does not list.
            this[ItemType.PinOutputType] = new object[] {
                PinOutputType.OpenDrain, PinOutputType.OpenSource, 
                PinOutputType.Output, PinOutputType.Output2,
                PinOutputType.ComboA, PinOutputType.ComboB, PinOutputType.ComboC, PinOutputType.ComboD,
                PinOutputType.BlueLED, PinOutputType.BlueLED_H};
            // The drive modes the NY2C pin rules choose between.
            this[ItemType.ConnectType] = new object[] { ConnectType.Open_Drain, ConnectType.Pull_low };
            this[ItemType.Tone2EnvelopeAsTone1] = new object[] { SwitchType.On, SwitchType.Off };
            this[ItemType.Tone2PatchAsTone1] = new object[] { SwitchType.On, SwitchType.Off };
            // This is the second write to PatchSetting in this constructor. It changes that key
            // only, so the two LevelSequential keys from the earlier chained assignment keep the
            // Step/Sentence array.
            this[ItemType.PatchSetting] = new object[] { Quaneno.Core.PatchSettingType.Old, Quaneno.Core.PatchSettingType.None };
            // These are the first two of the four step envelope lengths.
            this[ItemType.EnvelopeLength] = new object[] { EnvelopeLengthType._1Add, EnvelopeLengthType._1Add2 };
            // Twelve encoding factors, V01 to V12, the same list the NY2DA tree uses.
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
        }
    }
}
