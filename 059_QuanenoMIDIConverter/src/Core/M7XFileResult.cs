/*
 * Records which patches and sub-patches the note-on events of an NY7 conversion use, and builds
 * the NY7 converted MIDI info. For each note-on, the patch is found or added by Id and percussion
 * flag. Its content is then attached as a sub-patch when the patch is not percussion.
 */
using System;
using System.Collections.Generic;

using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    class M7XFileResult : AbstractMidiConvertFullResult<NY7QMidiConfig, NY7MidiInfoProvider>
    {
        internal override IConvertedMidiInfo GetConvertedMidiInfo(List<NY7MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches) => new NY7ConvertedMidiInfo(midiFiles, usedPatches);
        internal override void CaptureNoteOnUsedPatch(IPatchCollection usedPatches, INoteOnEventData noteOnEventData)
        {
            // A note-on without a patch is skipped, so nothing is recorded for it.
            if (noteOnEventData.UsedPatch == null) return;
            if (!usedPatches.TryGetPatch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.IsPercussion, out IdbFileV2Patch result))
            {
                // A percussion patch is stored as the same object. A non-percussion patch gets a
                // new IdbFileV2Patch with the same Id, name and flag, so the sub-patches gathered
                // here go into that new object.
                result = noteOnEventData.UsedPatch.IsPercussion ? noteOnEventData.UsedPatch : 
                    new IdbFileV2Patch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.Name, noteOnEventData.UsedPatch.IsPercussion);
                usedPatches.Add(result);
            }
            // Content is added only for non-percussion patches and only once, so a content value
            // that is already present is not added again.
            if (!noteOnEventData.UsedPatch.IsPercussion && noteOnEventData.UsedPatchContent != null)
                if (!result.SubPatches.Contains(noteOnEventData.UsedPatchContent))
                    result.SubPatches.Add(noteOnEventData.UsedPatchContent);
        }
    }
}
