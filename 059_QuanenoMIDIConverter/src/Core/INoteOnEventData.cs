/*
 * Pairs a NAudio note-on event with the patch it uses, that patch's sub-patch content, and its
 * conversion type.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core
{
    interface INoteOnEventData
    {
        IdbFileV2Patch UsedPatch { get; }

        SubPatchDataBase UsedPatchContent { get; }

        NoteOnEvent NoteOnEvent { get; }

        MidiEventConvertType MidiEventConvertType { get; }
    }
}
