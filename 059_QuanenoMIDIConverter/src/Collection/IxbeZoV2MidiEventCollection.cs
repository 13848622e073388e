/*
 * Supplies, per chip family, a fixed integer code for each MidiEventConvertType; the inner table
 * is filled once by its constructor.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// Maps each chip family to its table of numeric event codes; only IxbeZo has an entry, so
    /// looking up any other family throws KeyNotFoundException.
    /// </summary>
    class IxbeZoV2MidiEventCollection : Dictionary<ChipFamily, Dictionary<MidiEventConvertType, int>>
    {
        internal IxbeZoV2MidiEventCollection()
        {
            // Each outer instance builds its own inner table, so two instances share no
            // dictionary.
            this[ChipFamily.IxbeZo] = new MidiEventCollection();
        }

        /// <summary>
        /// The class is private, so callers see it only as the Dictionary&lt;MidiEventConvertType,
        /// int&gt; stored in the outer map.
        /// </summary>
        private class MidiEventCollection : Dictionary<MidiEventConvertType, int>
        {
            internal MidiEventCollection()
            {
                // All thirteen codes are distinct, so each code maps back to one type; a type not
                // assigned here throws KeyNotFoundException when read through the indexer.
                this[MidiEventConvertType.NoteOnWithoutVelocity] = 0x0;
                this[MidiEventConvertType.DrumNoteOnWithoutVelocity] = 0x200;
                this[MidiEventConvertType.NoteOn] = 0x280;
                this[MidiEventConvertType.DeltaTimeLow] = 0x2c0;
                this[MidiEventConvertType.ShortMarker] = 0x300;
                this[MidiEventConvertType.DeltaTimeHigh] = 0x340;
                this[MidiEventConvertType.NoteOff] = 0x360;
                this[MidiEventConvertType.EndCode] = 0x370;
                this[MidiEventConvertType.ChannelVolume] = 0x371;
                this[MidiEventConvertType.ChangeInstrument] = 0x372;
                this[MidiEventConvertType.PitchBend] = 0x373;
                this[MidiEventConvertType.Marker] = 0xdd0;
                this[MidiEventConvertType.CurrentTempo] = 0xdd1;
            }
        }
    }
}
