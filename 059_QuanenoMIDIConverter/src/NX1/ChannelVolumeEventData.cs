/*
 * Holds one MIDI channel-volume control change and writes it as an NX1 chip event. ConvertToChip
 * looks up the event code for the convert type and chip family, maps the MIDI channel through
 * IcChannelIndex and puts the controller value in the data2 byte. It then prints a separator, a
 * readable comment line and the formatted event bytes, in that order.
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
    class ChannelVolumeEventData : NX1MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        public ChannelVolumeEventData(MidiEventConvertType eventConvertType, int eventStartTime, ControlChangeEvent controlChangeEvent)
            : base(eventConvertType, eventStartTime)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        class ChannelVolumeOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            /// <summary>
            /// Write-only: sets the second data byte of the underlying event.
            /// </summary>
            internal byte Volume { set { this.Event.data2 = value; } }
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            byte eventCode = (byte)MidiEventServices.GetMidiEventValue(base.MidiEventConvertType, base.ChipFamily);
            byte channelNumber = (byte)IcChannelIndex(_controlChangeEvent.Channel);
            // The mask keeps the low eight bits; MIDI controller values run 0 to 127, so a value
            // such as 100 passes through unchanged.
            byte data = (byte)(_controlChangeEvent.ControllerValue & 0xFF);

            ChannelVolumeOutputFormatter outputFormatter = new ChannelVolumeOutputFormatter
            {
                EventStartTime = base.EventStartTime,
                EventType = eventCode,
                Channel = channelNumber,
                Volume = data
            };

            writer.PrintSeparator();
            // The comment shows the mapped chip channel, not the MIDI channel.
            writer.PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Volume: {3}", base.EventStartTime, channelNumber, base.MidiEventConvertType, data), true);
            writer.PrintCode(outputFormatter.ToArray());
        }
    }
}
