using System.Runtime.CompilerServices;
using NAudio.Midi;

namespace Quaneno.MIDIConverter
{
    /// <summary>
    /// What the converters need of MIDI events beyond the MIDI library: the chip channel an event is
    /// moved to, and the names the converters use for controller numbers and meta event types.
    /// </summary>
    internal static class MidiEventExtensions
    {
        private static readonly ConditionalWeakTable<MidiEvent, StrongBox<int>> RemappingChannels = new ConditionalWeakTable<MidiEvent, StrongBox<int>>();

        extension(MidiEvent midiEvent)
        {
            /// <summary>
            /// Chip channel the event's MIDI channel is moved to; 0 until an info provider sets it.
            /// </summary>
            internal int RemappingChannel
            {
                get => RemappingChannels.TryGetValue(midiEvent, out var channel) ? channel.Value : 0;
                set => RemappingChannels.GetOrCreateValue(midiEvent).Value = value;
            }
        }

        extension(MidiController)
        {
            /// <summary>Controller 7.</summary>
            internal static MidiController Volume => MidiController.MainVolume;
            internal static MidiController ChannelVolume => MidiController.MainVolume;

            /// <summary>Controller 1, which the converters turn into vibrato.</summary>
            internal static MidiController ModulationWheel => MidiController.Modulation;
            internal static MidiController Vibrato => MidiController.Modulation;

            /// <summary>Controller 6, Data Entry MSB.</summary>
            internal static MidiController DataEntry => (MidiController)6;
            internal static MidiController DataEntryCoarse => (MidiController)6;
            internal static MidiController DataEntryCourse => (MidiController)6;
            internal static MidiController DataEntryMsb => (MidiController)6;
            internal static MidiController DataMsb => (MidiController)6;

            /// <summary>Controller 98, NRPN LSB.</summary>
            internal static MidiController NormalParameterLSB => (MidiController)98;

            /// <summary>Controller 99, NRPN MSB.</summary>
            internal static MidiController Nrpn => (MidiController)99;
            internal static MidiController NormalParameterMSB => (MidiController)99;

            /// <summary>Controller 100, RPN LSB.</summary>
            internal static MidiController RegisteredParameterFine => (MidiController)100;
            internal static MidiController RegisteredParameterNumberFine => (MidiController)100;
            internal static MidiController RegisteredParameterNumberLSB => (MidiController)100;

            /// <summary>Controller 101, RPN MSB.</summary>
            internal static MidiController Rpn => (MidiController)101;
            internal static MidiController RegisteredParameterCoarse => (MidiController)101;
            internal static MidiController RegisteredParameterNumberCoarse => (MidiController)101;
            internal static MidiController RegisteredParameterNumberCourse => (MidiController)101;
            internal static MidiController RegisteredParameterNumberMSB => (MidiController)101;
        }

        extension(MetaEventType)
        {
            internal static MetaEventType MarkerText => MetaEventType.Marker;
            internal static MetaEventType Tempo => MetaEventType.SetTempo;
        }
    }
}
