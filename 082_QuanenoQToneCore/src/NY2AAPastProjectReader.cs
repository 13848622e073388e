/*
 * Maps the older qtone XML of NY2A projects back onto a QToneProject by filling the series hooks
 * of AbstractPastProjectReader. Each hook reads nodes under qtone/option or qtone/other, with
 * names built from each pin's description in lower case, so they match what NY2AAPastProjectWriter
 * writes. The name tables are rebuilt from QToneProject on every get, so they follow the pins of
 * the project being read and depend on that project already holding its pins. NY2B files reuse
 * this class unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Reads the older format of the NY2A projects: one step table (Level), the pins of the
    /// series by their lower-case names, and the option nodes that NY2C files use for the same
    /// settings.
    /// </summary>
    internal class NY2AAPastProjectReader : AbstractPastProjectReader
    {
        /// <summary>
        /// Output signals are stored as out1, out2 ... in the pin order of the series.
        /// </summary>
        protected override Dictionary<PinType, string> OutputSignalPinCollection
        {
            // The number follows the enumeration order of the project's pins: the first key gets
            // "out1" and the third "out3", so reordering the pins would shift every stored signal.
            get { return QToneProject.Pins.Keys.Select((pin, index) => new { pin, index }).ToDictionary(item => item.pin, item => string.Format("out{0}", item.index + 1)); }
        }

        /// <summary>
        /// Key pins (toggle, snooze, feedback) are stored by the pin's lower-case name.
        /// </summary>
        protected Dictionary<PinType, string> PinNames
        {
            // Passed to SetPastValue as the value table for the snooze, feedback and toggle
            // key-pin options.
            get { return QToneProject.Pins.Keys.ToDictionary(pin => pin, pin => pin.GetDescription().ToLower()); }
        }

        protected override void SetPin(PinType key)
        {
            // A pin that is not an NY2Pin keeps its current settings.
            var p = QToneProject.Pins[key] as NY2Pin;
            if (p == null)
                return;
            string name = key.GetDescription().ToLower();
            XmlDoc.SetPastValue<PinIoModeType>(p.IO, string.Format(@"qtone/option/{0}_type", name), PastNodeName.IO_LIST);
            XmlDoc.SetPastValue<PinInputType>(p.InputOption.InputType, string.Format(@"qtone/option/{0}_input", name), PastNodeName.INPUT_TYPE_LIST);
            // The debounce node only chooses between Short and Long.
            XmlDoc.SetPastValue<DebounceType>(p.InputOption.Debounce, string.Format(@"qtone/option/{0}_short_debounce", name), DebounceType.Short, DebounceType.Long);
            // The three trigger parts read the same "_trigger" node, each through its own table;
            // the writer stores a single code that all three tables accept.
            XmlDoc.SetPastValue<PinTriggerMode1>(p.InputOption.TriggerMode.EL, string.Format(@"qtone/option/{0}_trigger", name), PastNodeName.EDGE_LEVEL_LIST);
            XmlDoc.SetPastValue<PinTriggerMode2>(p.InputOption.TriggerMode.UH, string.Format(@"qtone/option/{0}_trigger", name), PastNodeName.UNHOLD_HOLD_LIST);
            XmlDoc.SetPastValue<PinTriggerMode3>(p.InputOption.TriggerMode.RI, string.Format(@"qtone/option/{0}_trigger", name), PastNodeName.RETEIGGER_IRRETRIGGER_LIST);
            XmlDoc.SetPastValue<PinOutputType>(p.OutputOption.OutputType, string.Format(@"qtone/option/{0}_fix", name), PastNodeName.OUTPUT_TYPE_LIST);
            XmlDoc.SetPastValue<ConnectType>(p.OutputOption.ConnectType, string.Format(@"qtone/option/{0}_output", name), PastNodeName.CONNECTED_TYPE_LIST);
        }

        protected override void SetSentences()
        {
            // NY2A has a single step table: the OKY1 sentence node fills the Main table.
            SetSentence(PastNodeName.SENTENCES_OKY1, QToneProject.Sentences, StepTableType.Main);
        }

        protected override void SetOption()
        {
            var option = QToneProject.Option as NY2Option;
            if (option == null)
                return;
            // Everything here reads qtone/option except the two tone-2 flags at the end, which the
            // writer places under qtone/other.
            XmlDoc.SetPastValue<VoltageType>(option.VDD, @"qtone/option/" + PastNodeName.VDD, PastNodeName.VDD_LIST);
            XmlDoc.SetPastValue<PWMTypes>(option.PWM, @"qtone/option/" + PastNodeName.PWM, PastNodeName.PWM_LIST);
            XmlDoc.SetPastValue<SwitchType>(option.LVR, @"qtone/option/" + PastNodeName.LVR, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.PowerOnPlay, @"qtone/option/" + PastNodeName.POWER_ON_PLAY, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.PowerOnLoop, @"qtone/option/" + PastNodeName.POWER_ON_LOOP, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.AlarmSnooze, @"qtone/option/" + PastNodeName.ALARM_SNOOZE, SwitchType.Disable, SwitchType.Enable);
            // Each key pin is read right after the flag it belongs to, through PinNames.
            XmlDoc.SetPastValue<PinType>(option.AlarmSnooze.Key, @"qtone/option/" + PastNodeName.ALARM_SNOOZE_KEY, PinNames);
            XmlDoc.SetPastValue<SwitchType>(option.VoiceSelect, @"qtone/option/" + PastNodeName.VOICE_SELECT, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.NoiseTrigger, @"qtone/option/" + PastNodeName.NOISE_TRIGGER, PastNodeName.NOISE_TRIGGER_LIST);
            XmlDoc.SetPastValue<SwitchType>(option.LevelSequential, @"qtone/option/" + PastNodeName.LEVEL_SEQUENTIAL, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.InternalFeedback, @"qtone/option/" + PastNodeName.INTERNAL_FEEDBACK_OKY1, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<PinType>(option.InternalFeedback.Key, @"qtone/option/" + PastNodeName.INTERNAL_FEEDBACK_OKY1 + "_pin", PinNames);
            XmlDoc.SetPastValue<SwitchType>(option.Tone2EnvelopeAsTone1, @"qtone/other/" + PastNodeName.TONE2_ENVELOPE_AS_TONE1, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.Tone2PatchAsTone1, @"qtone/other/" + PastNodeName.TONE2_PATCH_AS_TONE1, SwitchType.Disable, SwitchType.Enable);
        }

        /// <summary>
        /// The toggle settings follow the options, as in the NY2C files.
        /// </summary>
        protected override void SetAfterOption()
        {
            var option = QToneProject.Option as NY2Option;
            if (option == null)
                return;
            XmlDoc.SetPastValue<SwitchType>(option.EdgeLoop, @"qtone/option/" + PastNodeName.EDGE_LOOP, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.ToggleOnOff, @"qtone/option/" + PastNodeName.TOGGLE_ON_OFF, SwitchType.Disable, SwitchType.Enable);
            XmlDoc.SetPastValue<SwitchType>(option.LoopOnOff, @"qtone/option/" + PastNodeName.LOOP_ON_OFF, SwitchType.Disable, SwitchType.Enable);
            // The toggle key is read after the toggle flag, in the same way as the snooze and
            // feedback keys.
            XmlDoc.SetPastValue<PinType>(option.ToggleOnOff.Key, @"qtone/option/" + PastNodeName.TOGGLE_ON_OFF_KEY, PinNames);
        }

        /// <summary>
        /// Each pin's sentence range is stored as "(name)_sentence".
        /// </summary>
        protected override Dictionary<PinType, string> PinRangeCollection
        {
            // For a pin whose lower-case description is "x", the range is read from "x_sentence".
            get { return QToneProject.Pins.Keys.ToDictionary(pin => pin, pin => pin.GetDescription().ToLower() + "_sentence"); }
        }

        protected override Dictionary<PinType, string> PinRangeCollection_2nd
        {
            // NY2A has no second ranges, matrix ranges or second matrix ranges, so these tables
            // are empty and nothing is read for them.
            get { return new Dictionary<PinType, string>(); }
        }

        protected override Dictionary<RuleOption_SentenceRange<int>, string> SentenceCollection
        {
            get
            {
                // Only the pop and jump ranges of the main sentences are read.
                return new Dictionary<RuleOption_SentenceRange<int>, string> {
                    { QToneProject.Sentences.POPSentence, PastNodeName.SENTENCES_RANGE_POP },
                    { QToneProject.Sentences.JumpSentence, PastNodeName.SENTENCES_RANGE_JUMP }
                };
            }
        }

        protected override Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection
        {
            get { return new Dictionary<RuleOption_SentenceRange<int>, string>(); }
        }

        protected override Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection_2nd
        {
            get { return new Dictionary<RuleOption_SentenceRange<int>, string>(); }
        }
    }

    /// <summary>
    /// NY2B files have the layout of the NY2A ones; the series adds pin P2.
    /// </summary>
    internal class NY2BAPastProjectReader : NY2AAPastProjectReader
    {
    }
}
