/*
 * Holds the converted files keyed by their source MIDI file and derives summaries from them.
 * ConvertedMidiInfo is rebuilt from the table keys and UsedPatches on each read. MxFileFacts walks
 * each converted file and builds a fresh patch collection through the subclass hook
 * CaptureNoteOnUsedPatch. For every non-percussion patch it then records the lowest and highest
 * melodic note that uses the patch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractMidiConvertFullResult<T, V> : MessageMidiConvertFullResult
        where T : AbstractQMidiConfig
        where V : AbstractQuanenoMidiFile
    {
        internal Dictionary<V, MXXFile<T>> ConvertedTable { get; set; } = new Dictionary<V, MXXFile<T>>();

        internal abstract IConvertedMidiInfo GetConvertedMidiInfo(List<V> midiFiles,
            ICollection<Audio.Idb2.IdbFileV2Patch> usedPatches);

        public override IConvertedMidiInfo ConvertedMidiInfo =>
            GetConvertedMidiInfo(ConvertedTable.Keys.ToList(), UsedPatches);

        /// <summary>
        /// A new list is computed each time this property is read, so repeated reads repeat the
        /// whole scan.
        /// </summary>
        public override ReadOnlyCollection<IMxFileInfo> MxFileFacts => new ReadOnlyCollection<IMxFileInfo>(GetMxFileInfo());

        private List<IMxFileInfo> GetMxFileInfo()
        {
            var files = new List<IMxFileInfo>();
            foreach (var value in ConvertedTable.Values)
            {
                IPatchCollection usedPatches = new PatchTableCollection();
                foreach (INoteOnEventData target in value.ConvertEventData.OfType<INoteOnEventData>())
                {
                    CaptureNoteOnUsedPatch(usedPatches, target);
                }
                // Only NoteOn and DrumNoteOnWithoutVelocity events count here, and only when they
                // are not on the percussion channel.
                var noteOnList = new List<INoteOnEventData>();
                foreach (var noteOnEvent in value.ConvertEventData.OfType<INoteOnEventData>())
                {
                    if (noteOnEvent.MidiEventConvertType == MidiEventConvertType.NoteOn ||
                        noteOnEvent.MidiEventConvertType == MidiEventConvertType.DrumNoteOnWithoutVelocity)
                    {
                        if (!MidiEventHelper.IsPercussionChannel(noteOnEvent.NoteOnEvent.Channel))
                        {
                            noteOnList.Add(noteOnEvent);
                        }
                    }
                }
                foreach (Audio.Idb2.IdbFileV2Patch usedPatch in usedPatches)
                {
                    if (usedPatch.IsPercussion == false)
                    {
                        // The bounds start inverted, so the first matching note sets both. A lone
                        // note 60 gives (60, 60). A lone note 10 gives (10, 24), because 10 is not
                        // above 24. A patch with no matching note keeps (119, 24).
                        int noteMin = 119;
                        int noteMax = 24;
                        foreach (var noteInfo in noteOnList)
                        {
                            if (noteInfo.UsedPatch.Id == usedPatch.Id)
                            {
                                if (noteInfo.NoteOnEvent.NoteNumber < noteMin)
                                {
                                    noteMin = noteInfo.NoteOnEvent.NoteNumber;
                                }
                                if (noteInfo.NoteOnEvent.NoteNumber > noteMax)
                                {
                                    noteMax = noteInfo.NoteOnEvent.NoteNumber;
                                }
                            }
                        }
                        // This sets the range on the patch object held in usedPatches, which is
                        // then passed into MXXFileInfo.
                        usedPatch.MidiUsedPitchRange = new Audio.Idb2.MidiUsedPitch(noteMin, noteMax);
                    }
                }
                files.Add(new MXXFileInfo(value.Name, value.SourceFileName, value.Length, usedPatches));
            }
            return files;
        }

        /// <summary>
        /// The subclass decides which patch or patches a note-on uses and adds them to the
        /// collection.
        /// </summary>
        internal abstract void CaptureNoteOnUsedPatch(IPatchCollection usedPatches, INoteOnEventData noteOnEventData);
    }
}
