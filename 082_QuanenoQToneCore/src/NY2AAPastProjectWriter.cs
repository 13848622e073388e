/*
 * Fills the series hooks of AbstractPastProjectWriter for NY2A projects, producing the node names
 * and value tables that NY2AAPastProjectReader reads back. Pin settings, chip options and key pins
 * go into the option element, under names built from each pin's lower-case description. One
 * sentence group holds the Main step table, and qtone/other gets only the per-pin ranges and the
 * pop and jump ranges. The name tables are rebuilt from Project on every get, so they follow the
 * pins of the project being written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Writes the older format of the NY2A projects, as NY2AAPastProjectReader reads it.
    /// </summary>
    internal class NY2AAPastProjectWriter : AbstractPastProjectWriter
    {
        protected override Dictionary<PinType, string> OutputSignalPinCollection
        {
            // Must number the pins exactly as the reader does: out1, out2 and so on, in the
            // enumeration order of the project's pins.
            get { return Project.Pins.Keys.Select((pin, index) => new { pin, index }).ToDictionary(item => item.pin, item => string.Format("out{0}", item.index + 1)); }
        }

        /// <summary>
        /// Value table for the key-pin options, pairing each pin with its lower-case description.
        /// </summary>
        protected Dictionary<PinType, string> PinNames
        {
            get { return Project.Pins.Keys.ToDictionary(pin => pin, pin => pin.GetDescription().ToLower()); }
        }

        protected override void WriterPin(XmlElement element, Tuple<PinType, NY2Pin> value, bool isModeSwitch = false)
        {
            // All element names for this pin start with its lower-case description, as the reader
            // expects.
            string name = value.Item1.GetDescription().ToLower();
            XmlDoc.WriterPastElement<PinIoModeType>(element, string.Format("{0}_type", name), value.Item2.IO, PastNodeName.IO_LIST);
            XmlDoc.WriterPastElement<PinInputType>(element, string.Format("{0}_input", name), value.Item2.InputOption.InputType, PastNodeName.INPUT_TYPE_LIST);
            XmlDoc.WriterPastElement<DebounceType>(element, string.Format("{0}_short_debounce", name), value.Item2.InputOption.Debounce, DebounceType.Short, DebounceType.Long);
            // The one trigger code that all three trigger parts accept, as the reader looks each
            // part up in its own list.
            var trigger = PastNodeName.EDGE_LEVEL_LIST[value.Item2.InputOption.TriggerMode.EL.Value]
                .Where(code => PastNodeName.UNHOLD_HOLD_LIST[value.Item2.InputOption.TriggerMode.UH.Value].Contains(code))
                .Where(code => PastNodeName.RETEIGGER_IRRETRIGGER_LIST[value.Item2.InputOption.TriggerMode.RI.Value].Contains(code))
                .FirstOrDefault();
            // When no code is shared by all three lists, no trigger element is written and the
            // reader finds no "_trigger" node for this pin.
            if (trigger != null)
                XmlDoc.WriterPastElement(element, string.Format("{0}_trigger", name), trigger);
            XmlDoc.WriterPastElement<PinOutputType>(element, string.Format("{0}_fix", name), value.Item2.OutputOption.OutputType, PastNodeName.OUTPUT_TYPE_LIST);
            XmlDoc.WriterPastElement<ConnectType>(element, string.Format("{0}_output", name), value.Item2.OutputOption.ConnectType, PastNodeName.CONNECTED_TYPE_LIST);
        }

        /// <summary>
        /// Covers what the reader takes from qtone/option in SetOption and SetAfterOption; the
        /// tone-2 flags are left to WriterOther, which puts them under qtone/other.
        /// </summary>
        protected override void WriterOption(XmlElement element, NY2Option option)
        {
            XmlDoc.WriterPastElement<VoltageType>(element, PastNodeName.VDD, option.VDD, PastNodeName.VDD_LIST);
            XmlDoc.WriterPastElement<PWMTypes>(element, PastNodeName.PWM, option.PWM, PastNodeName.PWM_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.LVR, option.LVR, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.POWER_ON_PLAY, option.PowerOnPlay, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.POWER_ON_LOOP, option.PowerOnLoop, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.ALARM_SNOOZE, option.AlarmSnooze, SwitchType.Off, SwitchType.On);
            // Each key pin is written right after its flag, through PinNames.
            XmlDoc.WriterPastElement<PinType>(element, PastNodeName.ALARM_SNOOZE_KEY, option.AlarmSnooze.Key, PinNames);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.VOICE_SELECT, option.VoiceSelect, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.NOISE_TRIGGER, option.NoiseTrigger, PastNodeName.NOISE_TRIGGER_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.LEVEL_SEQUENTIAL, option.LevelSequential, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.INTERNAL_FEEDBACK_OKY1, option.InternalFeedback, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<PinType>(element, PastNodeName.INTERNAL_FEEDBACK_OKY1 + "_pin", option.InternalFeedback.Key, PinNames);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.EDGE_LOOP, option.EdgeLoop, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.TOGGLE_ON_OFF, option.ToggleOnOff, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<SwitchType>(element, PastNodeName.LOOP_ON_OFF, option.LoopOnOff, SwitchType.Off, SwitchType.On);
            XmlDoc.WriterPastElement<PinType>(element, PastNodeName.TOGGLE_ON_OFF_KEY, option.ToggleOnOff.Key, PinNames);
        }

        protected override void WriterPinGroup(XmlNode element)
        {
            // Only the Main table is written, under the OKY1 node name and without section types.
            element.AppendChild(WriterSentenceGroup(PastNodeName.SENTENCES_OKY1, StepTableType.Main, Project.Sentences, false));
        }

        protected override Dictionary<PinType, string> PinRangeCollection
        {
            // For a pin whose lower-case description is "x", the range goes to "x_sentence";
            // WriterOther shifts it to one-based.
            get { return Project.Pins.Keys.ToDictionary(pin => pin, pin => pin.GetDescription().ToLower() + "_sentence"); }
        }

        protected override Dictionary<PinType, string> PinRangeCollection_2nd
        {
            // NY2A has no second ranges or matrix ranges, so these tables are empty and
            // WriterOther writes nothing for them.
            get { return new Dictionary<PinType, string>(); }
        }

        protected override Dictionary<RuleOption_SentenceRange<int>, string> SentenceCollection
        {
            get
            {
                // Only the pop and jump ranges of the main sentences are written.
                return new Dictionary<RuleOption_SentenceRange<int>, string> {
                    { Project.Sentences.POPSentence, PastNodeName.SENTENCES_RANGE_POP },
                    { Project.Sentences.JumpSentence, PastNodeName.SENTENCES_RANGE_JUMP }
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
    /// NY2B files have the layout of the NY2A ones.
    /// </summary>
    internal class NY2BAPastProjectWriter : NY2AAPastProjectWriter
    {
    }
}
