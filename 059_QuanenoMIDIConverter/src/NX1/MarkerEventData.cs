/*
 * Holds an inserted marker and writes it as an NX1 chip event whose data2 byte is the marker
 * number. No channel is set on the formatter. Output is a separator, a comment with the delta time
 * and marker number, then the code bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    class MarkerEventData : NX1MidiEventConvertDataBase
    {
        private readonly InsertMarker _insertMarker;

        public MarkerEventData(MidiEventConvertType eventConvertType, int eventStartTime, InsertMarker insertMarker)
            : base(eventConvertType, eventStartTime)
        {
            _insertMarker = insertMarker;
        }

        class MarkerOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            internal byte MarkNumber { set { this.Event.data2 = value; } }
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            byte eventCode = (byte)MidiEventServices.GetMidiEventValue(base.MidiEventConvertType, base.ChipFamily);
            // The cast keeps only the low eight bits, so marker 300 is written as 44 while the
            // printed comment still shows 300.
            byte number = (byte)_insertMarker.Number;

            MarkerOutputFormatter outputFormatter = new MarkerOutputFormatter
            {
                EventStartTime = base.EventStartTime,
                EventType = eventCode,
                MarkNumber = number
            };

            writer.PrintSeparator();
            writer.PrintComment(string.Format("DeltaTime: {0} Type: {1} MarkNumber: {2}", base.EventStartTime, base.MidiEventConvertType, _insertMarker.Number), true);
            writer.PrintCode(outputFormatter.ToArray());
        }
    }
}
