/*
 * Defines the converted-MIDI info for NY6; it differs from its base only by reporting vibrato as
 * unsupported.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
  internal class NY6ConvertedMidiInfo : AbstractConvertedMidiInfo
  {
    protected override bool SupportVibrato => false;

    internal NY6ConvertedMidiInfo(List<NY6MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches)
      : base(midiFiles, usedPatches)
    {
    }
  }
}
