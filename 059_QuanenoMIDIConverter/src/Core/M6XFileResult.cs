/*
 * Builds the NY6 converted-MIDI info for the M6X result and collects the patches that note-on
 * events use. Each patch id and percussion flag is registered once. A percussion patch is
 * registered as the same object, while a melodic patch gets a new patch with the same id, name and
 * flag. Each distinct sub-patch content that a melodic note plays is added to that new patch once.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    internal class M6XFileResult : AbstractMidiConvertFullResult<NY6QMidiConfig, NY6MidiInfoProvider>
    {
        internal override IConvertedMidiInfo GetConvertedMidiInfo(List<NY6MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches)
            => new NY6ConvertedMidiInfo(midiFiles, usedPatches);

        /// <summary>
        /// Records each patch a note-on uses; melodic patches get a copy that collects only the
        /// sub-patches played.
        /// </summary>
        internal override void CaptureNoteOnUsedPatch(IPatchCollection usedPatches, INoteOnEventData noteOnEventData)
        {
            // A note-on without a patch records nothing.
            if (noteOnEventData.UsedPatch == null)
            {
                return;
            }

            // The lookup uses both the id and the percussion flag, so one id used as melodic and
            // as percussion gives two entries.
            if (!usedPatches.TryGetPatch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.IsPercussion, out var registeredPatch))
            {
                registeredPatch = noteOnEventData.UsedPatch.IsPercussion
                    ? noteOnEventData.UsedPatch
                    : new IdbFileV2Patch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.Name, noteOnEventData.UsedPatch.IsPercussion);
                usedPatches.Add(registeredPatch);
            }

            if (!noteOnEventData.UsedPatch.IsPercussion && noteOnEventData.UsedPatchContent != null &&
                !registeredPatch.SubPatches.Contains(noteOnEventData.UsedPatchContent))
            {
                // The Contains check keeps each sub-patch only once in a registered patch.
                registeredPatch.SubPatches.Add(noteOnEventData.UsedPatchContent);
            }
        }
    }
}
