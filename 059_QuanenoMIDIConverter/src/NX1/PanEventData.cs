/*
 * Holds a MIDI pan control change for the NX1 chip. Its ConvertToChip is empty, so no separator,
 * comment or event bytes reach the writer for this event.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    class PanEventData : NX1MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal PanEventData(MidiEventConvertType eventConvertType, int eventStartTime, ControlChangeEvent controlChangeEvent)
            : base(eventConvertType, eventStartTime)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        class PanOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            /// <summary>
            /// Setter places the pan value in the second data byte.
            /// </summary>
            internal byte Pan { set { this.Event.data2 = value; } }
        }

        /// <summary>
        /// Empty body: a queued pan event adds nothing to the output.
        /// </summary>
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
        }
    }
}
