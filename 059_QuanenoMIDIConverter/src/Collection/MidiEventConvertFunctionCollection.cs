using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.NX1;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Collection
{
    class MidiEventConvertFunctionCollection : Dictionary<ChipFamily, AbstractMidiEventConvertCollection>
    {
        /// <summary>
        /// Full converter sets per chip family; families not listed here throw on lookup.
        /// </summary>
        internal MidiEventConvertFunctionCollection()
        {
            this[ChipFamily.IxbeZo] = new IxbeZoMidiEventConvertCollection();
            this[ChipFamily.NY6] = new NY6MidiEventConvertCollection();
            this[ChipFamily.VALRATRA] = new NY7MidiEventConvertCollection();
            this[ChipFamily.NX1] = new NX1MidiEventConvertCollection();
        }
    }

    /// <summary>
    /// Reduced set holding only the IxbeZo tone converters, which skip pitch bend.
    /// </summary>
    class ReducedMidiEventConvertFunctionCollection : Dictionary<ChipFamily, AbstractMidiEventConvertCollection>
    {
        internal ReducedMidiEventConvertFunctionCollection()
        {
            this[ChipFamily.IxbeZo] = new IxbeZoToneEventConvertCollection();
        }
    }

    /// <summary>
    /// Separate map so NY7V2 converters can be chosen without touching the default VALRATRA entry.
    /// </summary>
    class NY7V2MidiEventConvertFunctionCollection : Dictionary<ChipFamily, AbstractMidiEventConvertCollection>
    {
        internal NY7V2MidiEventConvertFunctionCollection()
        {
            this[ChipFamily.VALRATRA] = new NY7V2MidiEventConvertCollection();
        }
    }

    /// <summary>
    /// Separate map for the IxbeZoV2 converters, kept apart from the default IxbeZo entry.
    /// </summary>
    class IxbeZoV2MidiEventConvertFunctionCollection : Dictionary<ChipFamily, AbstractMidiEventConvertCollection>
    {
        internal IxbeZoV2MidiEventConvertFunctionCollection()
        {
            this[ChipFamily.IxbeZo] = new IxbeZoV2MidiEventConvertCollection();
        }
    }
}
