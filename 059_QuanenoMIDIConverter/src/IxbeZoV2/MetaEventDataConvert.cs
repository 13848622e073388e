/*
 * Queues chip data for two kinds of meta event: marker text and tempo changes. Marker text must
 * parse as an InsertMarker of the Marker or ShortMarker type, otherwise it is ignored, and a
 * parsed number above 255 stops the conversion with E0028. Accepted markers and every tempo event
 * first advance the shared timeline and append a delta-time event, then add their own data to
 * EventStates. Other meta event types pass through with Success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class MetaEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
    {
        private readonly MetaEvent _metaEvent;
        private const int MaxMarkerNumber = 255;
        private const int MaxShowMarkerNumber = 63;

        internal MetaEventDataConvert(IxbeZoV2ConvertMidiEventData convertMidiEventData, MetaEvent metaEvent, IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _metaEvent = metaEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_metaEvent.MetaEventType == MetaEventType.Marker)
            {
                if (_metaEvent is TextEvent te && InsertMarker.TryParse(te.Text, out InsertMarker tmp) && 
                        (tmp.MarkerType == InsertMarker.Type.Marker || tmp.MarkerType == InsertMarker.Type.ShortMarker))
                {
                    if (tmp.Number > MaxMarkerNumber)
                    {
                        Message(MidiErrorCode.E0028, te, MaxMarkerNumber);
                        return MidiConvertResultCode.Error;
                    }

                    // The range check comes before the timeline update, so a rejected marker
                    // leaves no delta-time event behind.
                    Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, te.AbsoluteTime);
                    Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));
                    // Numbers 0-63 use the short form and 64-255 the full form, so 63 becomes
                    // ShortMarkerEventData and 64 becomes MarkerEventData. The cast gives both
                    // branches a common type.
                    var marker = tmp.Number <= MaxShowMarkerNumber ? 
                        new ShortMarkerEventData(tmp, MidiEventConvertType.ShortMarker)
                        : (IxbeZoV2MidiEventConvertDataBase)new MarkerEventData(tmp, MidiEventConvertType.Marker);

                    Conversion.EventStates.Add(marker);
                }
            }

            if (_metaEvent.MetaEventType == MetaEventType.Tempo)
            {
                if (_metaEvent is TempoEvent te)
                {
                    Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, te.AbsoluteTime);
                    Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));
                    Conversion.EventStates.Add(new CurrentTempoEventData(te, MidiEventConvertType.CurrentTempo));
                }
            }

            return MidiConvertResultCode.Success;
        }
    }
}
