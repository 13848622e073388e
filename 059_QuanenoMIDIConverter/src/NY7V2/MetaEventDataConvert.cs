/*
 * Converts two kinds of meta event into queued NY7V2 records. The first is a Marker whose text
 * parses as an InsertMarker of type Disable or Enable. The second is a SetTempo that is a
 * TempoEvent. Each accepted event moves the shared timeline to its tick, appends a delta-time
 * event and then adds its record. Other meta types, marker text that does not parse and other
 * marker types add nothing. Every path returns Success.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class MetaEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        private readonly MetaEvent _metaEvent;

        internal MetaEventDataConvert(NY7V2ConvertMidiEventData convertMidiEventData, MetaEvent metaEvent, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _metaEvent = metaEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_metaEvent.MetaEventType == MetaEventType.Marker)
            {
                // The pattern match also requires the event to be a TextEvent. A non-text marker
                // is skipped silently.
                if (_metaEvent is TextEvent textEvent && InsertMarker.TryParse(textEvent.Text, out InsertMarker insertMarker))
                {
                    if (insertMarker.MarkerType == InsertMarker.Type.Disable || insertMarker.MarkerType == InsertMarker.Type.Enable)
                    {
                        Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, textEvent.AbsoluteTime);
                        Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                        Conversion.EventStates.Add(new MarkerMidiEventData(insertMarker, MidiEventConvertType.Marker));
                    }
                }
            }

            // This is a separate if rather than else-if, but an event has only one MetaEventType,
            // so at most one branch runs.
            if (_metaEvent.MetaEventType == MetaEventType.SetTempo)
            {
                if (_metaEvent is TempoEvent tempoEvent)
                {
                    Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, tempoEvent.AbsoluteTime);
                    Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                    Conversion.EventStates.Add(new CurrentTempoEventData(tempoEvent, MidiEventConvertType.CurrentTempo));
                }
            }

            return MidiConvertResultCode.Success;
        }
    }
}
