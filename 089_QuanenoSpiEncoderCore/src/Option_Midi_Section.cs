/*
 * Adds MIDI sections, each carrying a tone file, an original index, a play time and a timestamp
 * built from raw bytes. It answers every duplicate check with an empty string.
 */
using Quaneno.Core;
using System;
using System.Linq;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_Midi_Section : Option_Abstract_Section<Midi_Section>
    {
        /// <summary>
        /// Create New ItemType.Section.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="type"></param>
        /// <param name="ruleModel"></param>
        /// <param name="enabled"></param>
        public Option_Midi_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) :
            base(series, type, ruleModel, enabled)
        {
        }
        internal Midi_Section Add(string path, int playTime, byte[] datas, ToneFile toneFile, int originalIndex)
        {
            try
            {
                Midi_Section section = new(Items, ChipSeries, RuleTable, toneFile, originalIndex);
                Items.Add(section);
                section.Path = path;
                section.MIDIPlayTime = playTime;
                // The ticks are the plain sum of the bytes, so {1, 2, 3} gives 6 ticks. A null
                // array throws, and the failure is rethrown as an Exception.
                section.LastWriteTime = new DateTime(datas.Aggregate(0, (current, data) => current + data));
                return section;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        internal override string IsDuplicatedFile(string path, AbstractSection<Midi_Section> localSection)
        {
            // An empty string, not null, is returned for every path and section.
            return string.Empty;
        }
    }
}
