/*
 * Supplies the IxbeZo-specific parts of the full conversion result. It wraps converted songs
 * together with the patches collected during conversion, and it records each note-on's patch and
 * voice into the shared patch collection.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// M5用の専用のコンバート処理
    /// </summary>
    internal class M5DXFileResult : AbstractMidiConvertFullResult<IxbeZoQMidiConfig, IxbeZoMidiInfoProvider>
    {
        /// <summary>
        /// Wraps the songs and the patches recorded while converting them into the IxbeZo
        /// converted-song info.
        /// </summary>
        internal override IConvertedMidiInfo GetConvertedMidiInfo(List<IxbeZoMidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches)
            => new IxbeZoConvertedMidiInfo(midiFiles, usedPatches);

        /// <summary>
        /// Patches are looked up by Id and percussion flag. A percussion patch is registered as the
        /// same object the note-on uses. Any other patch is registered as a new IdbFileV2Patch with
        /// the same Id, name and flag, and it collects each distinct UsedPatchContent in its
        /// SubPatches, so repeated note-ons with the same voice add that voice only once.
        /// </summary>
        internal override void CaptureNoteOnUsedPatch(IPatchCollection usedPatches, INoteOnEventData noteOnEventData)
        {
            if (noteOnEventData.UsedPatch == null)
            {
                return;
            }

            // メイン音色を登録
            if (!usedPatches.TryGetPatch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.IsPercussion, out var registeredPatch))
            {
                registeredPatch = noteOnEventData.UsedPatch.IsPercussion
                    ? noteOnEventData.UsedPatch
                    : new IdbFileV2Patch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.Name, noteOnEventData.UsedPatch.IsPercussion);
                usedPatches.Add(registeredPatch);
            }

            //パーカショニ以外はボイスを登録
            if (!noteOnEventData.UsedPatch.IsPercussion && noteOnEventData.UsedPatchContent != null &&
                !registeredPatch.SubPatches.Contains(noteOnEventData.UsedPatchContent))
            {
                registeredPatch.SubPatches.Add(noteOnEventData.UsedPatchContent);
            }
        }
    }
}
