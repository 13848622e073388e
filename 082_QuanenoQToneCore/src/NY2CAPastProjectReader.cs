/*
 * Loads a legacy XML project for this chip variant into the QTone project model by overriding the
 * hooks of AbstractPastProjectReader. Each pin's settings come from "qtone/option" nodes named
 * after the pin, and a "p1" prefix selects the second page's counterparts. Project-wide options
 * are split between SetOption and SetAfterOption. Some values are derived rather than copied: the
 * matrix combination comes from which *_matrix nodes are non-empty, and the internal feedback
 * comes from which *_in nodes match a Disable entry. The dictionary properties give the node names
 * for output pins, pin sentence ranges, special sentences and matrix ranges.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Every member here overrides the base reader, so the base class decides when and in what
    /// order each one runs; this class only supplies the node names and the conversions for this
    /// variant.
    /// </summary>
    internal class NY2CAPastProjectReader : AbstractPastProjectReader
    {
        /// <summary>
        /// Only pins B through F have output nodes, numbered out1 to out5 in that order; pin A has
        /// no entry. Each get builds a new dictionary, so changes made to a returned instance are
        /// not kept.
        /// </summary>
        protected override Dictionary<PinType, string> OutputSignalPinCollection
        {
            get { return new Dictionary<PinType, string> {
            { PinType.B, "out1" },
            { PinType.C, "out2" },
            { PinType.D, "out3" },
            { PinType.E, "out4" },
            { PinType.F, "out5" }
        };
                
            }
        }

        /// <summary>
        /// Reads one pin's modes from the legacy XML. Pins that are not NY2Pin are skipped. The node
        /// prefix is the pin's stored name: F (OKY2) reads "io5_type", B (IO1) "io1_type".
        /// </summary>
        protected override void SetPin(PinType key)
        {
            // The node names below come from p.PinType, not from key, so the pin object's own type
            // sets the prefix.
            var p = this.QToneProject.Pins[key] as NY2Pin;
            // A pin that is not an NY2Pin keeps its current settings, because nothing is read for
            // it.
            if (p == null)
                return;
            // Every node path in this method uses this prefix, so one lookup serves all the reads
            // below.
            string name = PastNodeName.PIN_TYPE_LIST[p.PinType];
            XmlDoc.SetPastValue<PinIoModeType>(p.IO, string.Format(@"qtone/option/{0}_type", name), PastNodeName.IO_LIST);

            XmlDoc.SetPastValue<PinInputType>(p.InputOption.InputType, string.Format(@"qtone/option/{0}_input", name), PastNodeName.INPUT_TYPE_LIST);

            // The unprefixed node fills InputOption, and the "p1" node on the next line fills
            // InputOption_2nd; the trigger reads below follow the same page split.
            XmlDoc.SetPastValue<DebounceType>(p.InputOption.Debounce, string.Format(@"qtone/option/{0}_short_debounce", name), DebounceType.Short, DebounceType.Long);
            XmlDoc.SetPastValue<DebounceType>(p.InputOption_2nd.Debounce, string.Format(@"qtone/option/p1{0}_short_debounce", name), DebounceType.Short, DebounceType.Long);

            // One trigger node is read three times, each time through a different name list, into
            // the three separate parts of TriggerMode (EL, UH, RI). The same is done for page two.
            XmlDoc.SetPastValue<PinTriggerMode1>(p.InputOption.TriggerMode.EL, string.Format(@"qtone/option/{0}_trigger", name), PastNodeName.EDGE_LEVEL_LIST);
            XmlDoc.SetPastValue<PinTriggerMode2>(p.InputOption.TriggerMode.UH, string.Format(@"qtone/option/{0}_trigger", name), PastNodeName.UNHOLD_HOLD_LIST);
            XmlDoc.SetPastValue<PinTriggerMode3>(p.InputOption.TriggerMode.RI, string.Format(@"qtone/option/{0}_trigger", name), PastNodeName.RETEIGGER_IRRETRIGGER_LIST);
            XmlDoc.SetPastValue<PinTriggerMode1>(p.InputOption_2nd.TriggerMode.EL, string.Format(@"qtone/option/p1{0}_trigger", name), PastNodeName.EDGE_LEVEL_LIST);
            XmlDoc.SetPastValue<PinTriggerMode2>(p.InputOption_2nd.TriggerMode.UH, string.Format(@"qtone/option/p1{0}_trigger", name), PastNodeName.UNHOLD_HOLD_LIST);
            XmlDoc.SetPastValue<PinTriggerMode3>(p.InputOption_2nd.TriggerMode.RI, string.Format(@"qtone/option/p1{0}_trigger", name), PastNodeName.RETEIGGER_IRRETRIGGER_LIST);

            XmlDoc.SetPastValue<PinOutputType>(p.OutputOption.OutputType, string.Format(@"qtone/option/{0}_fix", name), PastNodeName.OUTPUT_TYPE_LIST);

            XmlDoc.SetPastValue<ConnectType>(p.OutputOption.ConnectType, string.Format(@"qtone/option/{0}_output", name), PastNodeName.CONNECTED_TYPE_LIST);

            // Only pins A and F get a trigger function and a sequence reset. A reads "random" and
            // "seqreset", and F reads the same names with a "2" suffix. Neither node has a "p1"
            // form, so only the page-one InputOption is set.
            if (p.PinType == PinType.A)
            {
                XmlDoc.SetPastValue<PinTriggerFunciton>(p.InputOption.TriggerFunction, @"qtone/option/random", PinTriggerFunciton.Retrigger, PinTriggerFunciton.Colliding);

                XmlDoc.SetPastValue<OKYResetSwitch>(p.InputOption.Reset, @"qtone/option/seqreset", OKYResetSwitch.Disable, OKYResetSwitch.Enable);
            }

            if (p.PinType == PinType.F)
            {
                XmlDoc.SetPastValue<PinTriggerFunciton>(p.InputOption.TriggerFunction, @"qtone/option/random2", PinTriggerFunciton.Retrigger, PinTriggerFunciton.Colliding);

                XmlDoc.SetPastValue<OKYResetSwitch>(p.InputOption.Reset, @"qtone/option/seqreset2", OKYResetSwitch.Disable, OKYResetSwitch.Enable);
            }
        }

        /// <summary>
        /// Both step-table types of a page fill the same sentence object: the first two calls fill
        /// page one (Sentences), and the last two fill Sentences_Page2 from the "p1" nodes.
        /// </summary>
        protected override void SetSentences()
        {
            this.SetSentence(@"sentences", this.QToneProject.Sentences, StepTableType.OKY1);
            this.SetSentence(@"sentences_oky2", this.QToneProject.Sentences, StepTableType.OKY2);
            this.SetSentence(@"sentences_p1", this.QToneProject.Sentences_Page2, StepTableType.OKY1);
            this.SetSentence(@"sentences_p1_oky2", this.QToneProject.Sentences_Page2, StepTableType.OKY2);
        }

        protected override void SetOption()
        {

            // If the project option is not an NY2Option, no project-wide setting is read and the
            // model keeps its values.
            var _option = this.QToneProject.Option as NY2Option;
            if (_option == null)
                return;
            XmlDoc.SetPastValue<VoltageType>(_option.VDD, @"qtone/option/vdd", PastNodeName.VDD_LIST);

            XmlDoc.SetPastValue<SwitchType>(_option.PowerOnPlay, @"qtone/option/po_play", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.PowerOnLoop, @"qtone/option/po_repeat", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.AlarmSnooze, @"qtone/option/alarm", SwitchType.Disable, SwitchType.Enable);

            // The alarm switch and the pin it uses are read from separate nodes into the switch
            // and its Key.
            XmlDoc.SetPastValue<PinType>(_option.AlarmSnooze.Key, "qtone/option/alarm_pin", PastNodeName.PIN_TYPE_LIST);

            XmlDoc.SetPastValue<SwitchType>(_option.AlarmLoop, @"qtone/option/alarm_repeat", SwitchType.Disable, SwitchType.Enable);

            // Both the mode switch and its Key pin are read from "mode_switch_pin", once through
            // the Disable/Enable pair and once through the pin name list.
            XmlDoc.SetPastValue<SwitchType>(_option.ModeSwitch, @"qtone/option/mode_switch_pin", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<PinType>(_option.ModeSwitch.Key, "qtone/option/mode_switch_pin", PastNodeName.PIN_TYPE_LIST);

            XmlDoc.SetPastValue<SwitchType>(_option.POPModeSwitch, @"qtone/option/mode_switch_pop", SwitchType.Disable, SwitchType.Enable);

            // The matrix combination is not stored directly; it is inferred from which matrix
            // nodes hold text. io2 takes precedence over io1, and io1 over io5. For example, only
            // io5_matrix non-empty gives IO1, while io1 and io5 both non-empty gives IO1_IO2.
            MatrixCombinationType matrixType = MatrixCombinationType.None;
            var feedbackOKY2 = XmlDoc.GetPastValue(@"qtone/option/io5_matrix");
            var feedbackIO1 = XmlDoc.GetPastValue(@"qtone/option/io1_matrix");
            var feedbackIO2 = XmlDoc.GetPastValue(@"qtone/option/io2_matrix");

            if (!string.IsNullOrEmpty(feedbackIO2))
                matrixType = MatrixCombinationType.IO1_IO2_IO3;
            else if (!string.IsNullOrEmpty(feedbackIO1))
                matrixType = MatrixCombinationType.IO1_IO2;
            else if (!string.IsNullOrEmpty(feedbackOKY2))
                matrixType = MatrixCombinationType.IO1;

            // A non-empty io4_matrix widens a combination that is already set: IO1 becomes
            // IO1_IO4, IO1_IO2 becomes IO1_IO2_IO3_IO4, and IO1_IO2_IO3 becomes
            // IO1_IO2_IO3_IO4_IO5. If no other matrix node is set, the result stays None even when
            // io4_matrix has text.
            var feedbackIO4 = XmlDoc.GetPastValue(@"qtone/option/io4_matrix");
            if (matrixType != MatrixCombinationType.None && !string.IsNullOrEmpty(feedbackIO4))
            {
                switch (matrixType)
                {
                    case MatrixCombinationType.IO1_IO2:
                        matrixType = MatrixCombinationType.IO1_IO2_IO3_IO4;
                        break;
                    case MatrixCombinationType.IO1:
                        matrixType = MatrixCombinationType.IO1_IO4;
                        break;
                    case MatrixCombinationType.IO1_IO2_IO3:
                        matrixType = MatrixCombinationType.IO1_IO2_IO3_IO4_IO5;
                        break;
                }
            }
            // The derived value is always written, so a file with no matrix nodes resets the
            // combination to None.
            _option.MatrixCombination.Value = matrixType;

            XmlDoc.SetPastValue<SwitchType>(_option.NoiseTrigger, @"qtone/option/oky_active", PastNodeName.NOISE_TRIGGER_LIST);

            XmlDoc.SetPastValue<SwitchType>(_option.LVR, @"qtone/option/enlvr", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<PWMTypes>(_option.PWM, @"qtone/option/pwm_driver", PastNodeName.PWM_LIST);

            XmlDoc.SetPastValue<SwitchType>(_option.VoiceSelect, @"qtone/option/voice_select", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.VoiceSelect_2nd, @"qtone/option/voice_select2", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.LevelSequential, @"qtone/option/repeat_seq", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.LevelSequential_2nd, @"qtone/option/repeat_seq2", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.MotorRecover1, @"qtone/option/motor_recover1_in", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.MotorRecover2, @"qtone/option/motor_recover2_in", SwitchType.Disable, SwitchType.Enable);

            // The input pin and the signal of each motor recover are read only when that switch
            // has just been read as Disable. Otherwise the model's existing pin and signal are
            // left as they are.
            if (_option.MotorRecover1.Value == SwitchType.Disable)
            {
                XmlDoc.SetPastValue<PinType>(_option.MotorRecover1.InputPin, @"qtone/option/motor_recover1_in", PastNodeName.PIN_TYPE_LIST);
                XmlDoc.SetPastValue<RecoverSignalType>(_option.MotorRecover1.Signal, @"qtone/option/motor_recover1_signal", PastNodeName.MOTOR_RECOVER_SIGNAL_LIST);
            }
            if (_option.MotorRecover2.Value == SwitchType.Disable)
            {
                XmlDoc.SetPastValue<PinType>(_option.MotorRecover2.InputPin, @"qtone/option/motor_recover2_in", PastNodeName.PIN_TYPE_LIST);
                XmlDoc.SetPastValue<RecoverSignalType>(_option.MotorRecover2.Signal, @"qtone/option/motor_recover2_signal", PastNodeName.MOTOR_RECOVER_SIGNAL_LIST);
            }

            // Both recover channels share a single time value, which is read if either switch is
            // Disable.
            if (_option.MotorRecover1.Value == SwitchType.Disable || _option.MotorRecover2.Value == SwitchType.Disable)
                XmlDoc.SetPastValue<TimeType>(_option.MotorRecoverTime, @"qtone/option/motor_recover_time", PastNodeName.MOTOR_RECOVER_TIME_LIST);

            // These three nodes decide the first internal feedback setting. Each one is compared
            // against its own name list rather than through SetPastValue.
            var feedbackOKY = XmlDoc.GetPastValue(@"qtone/option/oky_in", null, false);
            var feedbackIO1_2nd = XmlDoc.GetPastValue(@"qtone/option/io1in2", null, false);
            var feedbackIO2_2nd = XmlDoc.GetPastValue(@"qtone/option/io2in2", null, false);

            // The default is Enable on pin A. The checks run in the order A, B, C and the last one
            // that matches wins. For example, if oky_in and io2in2 both match a Disable entry, the
            // result is Disable on pin C.
            SwitchType switchInternal = SwitchType.Enable;
            PinType pinInternal = PinType.A;
            if (PastNodeName.INTERNAL_FEEDBACK_OKY1_LIST.Any(list => feedbackOKY == list.Value && list.Key == SwitchType.Disable))
            {
                switchInternal = SwitchType.Disable;
                pinInternal = PinType.A;
            }
            if (PastNodeName.INTERNAL_FEEDBACK_IO1_LIST.Any(list => feedbackIO1_2nd == list.Value && list.Key == SwitchType.Disable))
            {
                switchInternal = SwitchType.Disable;
                pinInternal = PinType.B;
            }
            if (PastNodeName.INTERNAL_FEEDBACK_IO2_LIST.Any(list => feedbackIO2_2nd == list.Value && list.Key == SwitchType.Disable))
            {
                switchInternal = SwitchType.Disable;
                pinInternal = PinType.C;
            }
            _option.InternalFeedback.Value = switchInternal;
            _option.InternalFeedback.Key.Value = pinInternal;


            // This reuses the variable that held io5_matrix, which the matrix derivation above has
            // already used. Moving this read earlier would change the matrix result.
            feedbackOKY2 = XmlDoc.GetPastValue(@"qtone/option/oky2_in", null, false);
            var feedbackIO3_2nd = XmlDoc.GetPastValue(@"qtone/option/io3_in", null, false);
            var feedbackIO4_2nd = XmlDoc.GetPastValue(@"qtone/option/io4_in", null, false);

            // The second feedback group works the same way, with F as the default pin, checks in
            // the order F, D, E, and the last match winning.
            switchInternal = SwitchType.Enable;
            pinInternal = PinType.F;
            if (PastNodeName.INTERNAL_FEEDBACK_OKY2_LIST.Any(list => feedbackOKY2 == list.Value && list.Key == SwitchType.Disable))
            {
                switchInternal = SwitchType.Disable;
                pinInternal = PinType.F;
            }
            if (PastNodeName.INTERNAL_FEEDBACK_IO3_LIST.Any(list => feedbackIO3_2nd == list.Value && list.Key == SwitchType.Disable))
            {
                switchInternal = SwitchType.Disable;
                pinInternal = PinType.D;
            }
            if (PastNodeName.INTERNAL_FEEDBACK_IO4_LIST.Any(list => feedbackIO4_2nd == list.Value && list.Key == SwitchType.Disable))
            {
                switchInternal = SwitchType.Disable;
                pinInternal = PinType.E;
            }

            _option.InternalFeedback_2nd.Value = switchInternal;
            _option.InternalFeedback_2nd.Key.Value = pinInternal;

            // These two switches come from the "qtone/other" section, not from "qtone/option".
            XmlDoc.SetPastValue<SwitchType>(_option.Tone2EnvelopeAsTone1, @"qtone/other/ch1env_ch0", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.Tone2PatchAsTone1, @"qtone/other/ch1patch_ch0", SwitchType.Disable, SwitchType.Enable);
        }

        /// <summary>
        /// These loop and toggle settings are read in a separate hook from SetOption, so when they
        /// are applied depends on the base reader's calling order.
        /// </summary>
        protected override void SetAfterOption()
        {

            var _option = this.QToneProject.Option as NY2Option;
            if (_option == null)
                return;

            XmlDoc.SetPastValue<SwitchType>(_option.EdgeLoop, @"qtone/option/toggle_repeat", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.EdgeLoop_2nd, @"qtone/option/toggle_repeat2", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.ToggleOnOff, @"qtone/option/toggle", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.ToggleOnOff_2nd, @"qtone/option/toggle2", SwitchType.Disable, SwitchType.Enable);

            XmlDoc.SetPastValue<SwitchType>(_option.LoopOnOff, @"qtone/option/toggle_stop", SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(_option.LoopOnOff_2nd, @"qtone/option/toggle_stop2", SwitchType.Disable, SwitchType.Enable);

            // This test depends on ToggleOnOff and EdgeLoop having been read just above. The
            // toggle pin is read when either of them is Disable, and otherwise the Key keeps its
            // prior value. The second page follows the same rule with its own nodes.
            if (_option.ToggleOnOff.Value == SwitchType.Disable || _option.EdgeLoop.Value == SwitchType.Disable)
            {
                XmlDoc.SetPastValue<PinType>(_option.ToggleOnOff.Key, "qtone/option/toggle_pin", PastNodeName.PIN_TYPE_LIST);
            }
            if (_option.ToggleOnOff_2nd.Value == SwitchType.Disable || _option.EdgeLoop_2nd.Value == SwitchType.Disable)
            {
                XmlDoc.SetPastValue<PinType>(_option.ToggleOnOff_2nd.Key, "qtone/option/toggle2_pin", PastNodeName.PIN_TYPE_LIST);
            }

            XmlDoc.SetPastValue<SwitchType>(_option.LoopEnd, @"qtone/option/loop_end", SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(_option.LoopEnd_2nd, @"qtone/option/loop_end2", SwitchType.Disable, SwitchType.Enable);
        }

        /// <summary>
        /// Pins A and F use "*_range" nodes, while pins B to E use "*_sentence" nodes. VDD has no
        /// entry. A new dictionary is built on every access.
        /// </summary>
        protected override Dictionary<PinType, string> PinRangeCollection
        {
            get
            {
                return new Dictionary<PinType, string> {
            { PinType.A, "oky_range" },
            { PinType.F, "oky2_range" },
            { PinType.B, "io1_sentence"},
            { PinType.C, "io2_sentence" },
            { PinType.D, "io3_sentence"},
            { PinType.E, "io4_sentence" }
        };
            }
        }

        /// <summary>
        /// This mirrors PinRangeCollection for the second page, with every node name carrying the
        /// "p1_" prefix.
        /// </summary>
        protected override Dictionary<PinType, string> PinRangeCollection_2nd
        {
            get
            {
                return new Dictionary<PinType, string> {
            { PinType.A, "p1_oky_range" },
            { PinType.F, "p1_oky2_range" },
            { PinType.B, "p1_io1_sentence"},
            { PinType.C, "p1_io2_sentence" },
            { PinType.D, "p1_io3_sentence"},
            { PinType.E, "p1_io4_sentence" }
        };
            }
        }

        /// <summary>
        /// The keys are the project's own range objects, so this getter reads the current Sentences
        /// and Sentences_Page2 each time it runs. If two entries ever resolved to equal keys, the
        /// collection initializer would throw an ArgumentException.
        /// </summary>
        protected override Dictionary<RuleOption_SentenceRange<int>, string> SentenceCollection
        {
            get
            {
                return new Dictionary<RuleOption_SentenceRange<int>, string> {
            { this.QToneProject.Sentences.POPSentence, "poweron_sentence" },
            { this.QToneProject.Sentences.JumpSentence, "io2_greeting_sentence" },
            { this.QToneProject.Sentences_Page2.POPSentence, "p1_poweron_sentence" },
            { this.QToneProject.Sentences_Page2.JumpSentence, "p1_io2_greeting_sentence" }
        };
            }
        }

        /// <summary>
        /// Matrix range slots for page one, keyed by the matrix columns VDD, D (IO3) and E (IO4).
        /// The node numbering starts at mtx2.
        /// </summary>
        protected override Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection
        {
            get
            {
                // The VDD column exists only for pins B and C (mtx2, mtx3). The D and E columns
                // each cover pins A, F, B and C in that order, giving consecutive numbers: mtx4 to
                // mtx7 for D and mtx8 to mtx11 for E.
                return new Dictionary<RuleOption_SentenceRange<int>, string> {
            { this.QToneProject.Pins[PinType.B].MatrixRange[PinType.VDD], "mtx2_sentence" },
            { this.QToneProject.Pins[PinType.C].MatrixRange[PinType.VDD], "mtx3_sentence" },
            { this.QToneProject.Pins[PinType.A].MatrixRange[PinType.D], "mtx4_sentence" },
            { this.QToneProject.Pins[PinType.F].MatrixRange[PinType.D], "mtx5_sentence" },
            { this.QToneProject.Pins[PinType.B].MatrixRange[PinType.D], "mtx6_sentence" },
            { this.QToneProject.Pins[PinType.C].MatrixRange[PinType.D], "mtx7_sentence" },
            { this.QToneProject.Pins[PinType.A].MatrixRange[PinType.E],"mtx8_sentence" },
            { this.QToneProject.Pins[PinType.F].MatrixRange[PinType.E], "mtx9_sentence" },
            { this.QToneProject.Pins[PinType.B].MatrixRange[PinType.E], "mtx10_sentence" },
            { this.QToneProject.Pins[PinType.C].MatrixRange[PinType.E], "mtx11_sentence" }
        };
            }
        }

        protected override Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection_2nd
        {
            get
            {
                // This has the same layout as the page-one matrix map, but it reads
                // MatrixRange_2nd and adds the "p1_" prefix to each node name.
                return new Dictionary<RuleOption_SentenceRange<int>, string> {
            { this.QToneProject.Pins[PinType.B].MatrixRange_2nd[PinType.VDD], "p1_mtx2_sentence" },
            { this.QToneProject.Pins[PinType.C].MatrixRange_2nd[PinType.VDD], "p1_mtx3_sentence" },
            { this.QToneProject.Pins[PinType.A].MatrixRange_2nd[PinType.D], "p1_mtx4_sentence" },
            { this.QToneProject.Pins[PinType.F].MatrixRange_2nd[PinType.D], "p1_mtx5_sentence" },
            { this.QToneProject.Pins[PinType.B].MatrixRange_2nd[PinType.D], "p1_mtx6_sentence" },
            { this.QToneProject.Pins[PinType.C].MatrixRange_2nd[PinType.D], "p1_mtx7_sentence" },
            { this.QToneProject.Pins[PinType.A].MatrixRange_2nd[PinType.E],"p1_mtx8_sentence" },
            { this.QToneProject.Pins[PinType.F].MatrixRange_2nd[PinType.E], "p1_mtx9_sentence" },
            { this.QToneProject.Pins[PinType.B].MatrixRange_2nd[PinType.E], "p1_mtx10_sentence" },
            { this.QToneProject.Pins[PinType.C].MatrixRange_2nd[PinType.E], "p1_mtx11_sentence" }
        };
            }
        }
    }
}
