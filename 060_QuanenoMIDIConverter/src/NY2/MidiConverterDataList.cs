/*
 * List of converter events, typed for use across the converter.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    class MidiConverterDataList : List<IMidiConverterEvent>
    {
    }
}
