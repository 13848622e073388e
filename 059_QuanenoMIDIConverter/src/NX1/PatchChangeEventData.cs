/*
 * Holds a program change as plain channel and patch numbers and writes it as an NX1 chip event.
 * ConvertToChip maps the channel through IcChannelIndex, narrows the patch number to one byte in
 * data2, and prints a separator, a comment and the code bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    class PatchChangeEventData : NX1MidiEventConvertDataBase
    {
        /// <summary>
        /// Stored as ints rather than a MIDI event, so the caller decides which channel and patch
        /// are written.
        /// </summary>
        private readonly int _channel;
        private readonly int _patchNumber;

        public PatchChangeEventData(MidiEventConvertType eventConvertType, int eventStartTime, int channel, int patchNumber)
            : base(eventConvertType, eventStartTime)
        {
            _channel = channel;
            _patchNumber = patchNumber;
        }

        class PatchChangeOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            internal byte PatchNumber { set { this.Event.data2 = value; } }
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            byte eventCode = (byte)MidiEventServices.GetMidiEventValue(base.MidiEventConvertType, base.ChipFamily);
            byte channelNumber = (byte)IcChannelIndex(_channel);
            // The byte cast keeps the low eight bits; program numbers 0 to 127 pass unchanged, and
            // the comment prints the number before the cast.
            byte patchNumber = (byte)_patchNumber;

            PatchChangeOutputFormatter outputFormatter = new PatchChangeOutputFormatter
            {
                EventStartTime = (uint)base.EventStartTime,
                EventType = eventCode,
                Channel = channelNumber,
                PatchNumber = patchNumber
            };

            writer.PrintSeparator();
            writer.PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Patch Number: {3}", base.EventStartTime, channelNumber, base.MidiEventConvertType, _patchNumber), true);
            writer.PrintCode(outputFormatter.ToArray());
        }
    }
}
