/*
 * Exposes MIDI analysis results from a chip-specific info provider, which is either created from a
 * file path or supplied directly. Every property reads the provider anew on each access. Locations
 * are converted from absolute ticks into channel, measure, beat and tick using the provider's time
 * signatures and its ticks per quarter note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.VALRATRA;
using Quaneno.MIDIConverter.NY6;

namespace Quaneno.MIDIConverter
{
    public class MidiParser
    {
        private readonly MidiInfoProvider _midiInfo;
        /// <summary>
        /// Any chip family other than VALRATRA falls back to the NY6 provider, so a new family needs its
        /// own branch here.
        /// </summary>
        public MidiParser(string midiFile, ChipFamily chipFamily = ChipFamily.VALRATRA)
        {
            if (chipFamily == ChipFamily.VALRATRA)
            {
                _midiInfo = new NY7MidiInfoProvider(midiFile);
            }
            else
            {
                _midiInfo = new NY6MidiInfoProvider(midiFile);
            }
        }

        public MidiParser(NY7MidiInfoProvider midiInfoProvider)
        {
            _midiInfo = midiInfoProvider;
        }
        public MidiParser(NY6MidiInfoProvider midiInfoProvider)
        {
            _midiInfo = midiInfoProvider;
        }

        public String FilePath { get { return _midiInfo.MidiFilePath; } }
        public int UsedChannelCount { get { return _midiInfo.UsedChannelCount; } }
        public MidiLocation MaxChannelCountLocation
        {
            get
            {
                // Unlike OverLimitedChannelNote, which passes each note's own channel, this call
                // fills the channel argument with -1.
                return ConvertHelp.CalculateMidiLocation(_midiInfo.TimeSignatures,
                                                         _midiInfo.DeltaTicksPerQuarterNote, -1,
                                                         _midiInfo.MaxChannelCountLocation);
            }
        }
        public Dictionary<int, List<int>> UsedPathesNumberByChannel
        {
            get
            {
                // Builds a new dictionary on every call that maps each channel to its distinct
                // program-change patch numbers in first-seen order. For example, changes 5, 3, 5
                // on channel 0 give [5, 3].
                var usedpatchByChannel = new Dictionary<int, List<int>>();
                foreach (PatchChangeEvent patchChangeEvent in _midiInfo.PatchChangeEvents)
                {
                    if (!usedpatchByChannel.ContainsKey(patchChangeEvent.Channel))
                        usedpatchByChannel.Add(patchChangeEvent.Channel, new List<int>());

                    if (!usedpatchByChannel[patchChangeEvent.Channel].Contains(patchChangeEvent.Patch))
                        usedpatchByChannel[patchChangeEvent.Channel].Add(patchChangeEvent.Patch);
                }
                // The provider's own percussion list is stored, not a copy. Dictionary.Add throws
                // ArgumentException if program changes already created an entry for the percussion
                // channel.
                if (_midiInfo.PercussionPatchList.Count != 0)
                    usedpatchByChannel.Add(Constants.PercussionChannel, _midiInfo.PercussionPatchList);

                // Rebuilds the dictionary from its entries ordered by channel number.
                usedpatchByChannel = usedpatchByChannel.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);

                return usedpatchByChannel;
            }
        }
        public Dictionary<Int32, MidiUsedPitch> UsedInstrumentPatchList { get { return _midiInfo.InstrumentPatchList; } }
        public List<Int32> UsedPercussionPatchList
        {
            // Sorts the provider's list in place before returning it, so the same list held in
            // UsedPathesNumberByChannel is sorted as well.
            get { _midiInfo.PercussionPatchList.Sort(); return _midiInfo.PercussionPatchList; }
        }
        public List<MidiLocation> OverLimitedChannelNote
        {
            get
            {
                // Yields one location for each over-limit note, in the provider's enumeration
                // order, using that note's channel and absolute time.
                var over = new List<MidiLocation>();

                foreach (var overNote in _midiInfo.OverMaxChannelNote)
                {
                    over.Add(ConvertHelp.CalculateMidiLocation(_midiInfo.TimeSignatures,
                                                               _midiInfo.DeltaTicksPerQuarterNote,
                                                               overNote.Value.Channel,
                                                               overNote.Value.AbsoluteTime));
                }
                return over;
            }
        }
    }
}
