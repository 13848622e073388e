/*
 * Holds converted MIDI info for this system, adding whether all notes share one velocity and the
 * velocity of the first file's first note.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core;

/// <summary>
///     NY5 Plus系統MIDI資訊
/// </summary>
internal class IxbeZoConvertedMidiInfo : AbstractConvertedMidiInfo
{
    internal IxbeZoConvertedMidiInfo(
        List<IxbeZoMidiInfoProvider> midiFiles,
        ICollection<IdbFileV2Patch> usedPatches) : base(midiFiles, usedPatches)
    {
        this.NoteVelocitySame = Services.GetNoteVelocitySame(midiFiles);
        // First() throws if the file list or the first file's velocity list is empty.
        this.NoteVelocity = midiFiles.First().NoteVelocityList.First();
    }

    internal bool NoteVelocitySame { get; } = true;

    protected override bool SupportVibrato { get; }

    /// <summary>
    ///     NY5 Plus系統MIDI音色Velocity值
    /// </summary>
    internal int NoteVelocity { get; }
}
