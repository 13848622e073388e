/*
 * Sorts meta events into the shared conversion state: measure start and end markers become
 * MarkerEventData, and tempo changes become CurrentTempoEventData. Each accepted event first moves
 * Conversion's timeline to its absolute time, then appends that delta time, then adds its data
 * object. All other meta types, and markers that fail to parse, add nothing but still return
 * Success.
 */
using System;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY6
{
    internal class MetaEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        private readonly MetaEvent _metaEvent;

        internal MetaEventDataConvert(NY6ConvertMidiEventData convertMidiEventData,
            MetaEvent metaEvent, NY6QMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _metaEvent = metaEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_metaEvent.MetaEventType == MetaEventType.Marker)
            {
                // A marker that is not a TextEvent yields null here and is skipped, as is any text
                // that InsertMarker cannot parse.
                var textEvent = _metaEvent as TextEvent;

                if (textEvent != null && InsertMarker.TryParse(textEvent.Text, out var marker))
                {
                    // Other parsed marker types are ignored, so only measure boundaries reach the
                    // output.
                    if (marker.MarkerType == InsertMarker.Type.MeasureStart ||
                        marker.MarkerType == InsertMarker.Type.MeasureEnd)
                    {
                        Conversion.TimeLine = Conversion.UpdateTimeLine(
                            Conversion.TimeLine, textEvent.AbsoluteTime);
                        Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                        Conversion.EventStates.Add(
                            new MarkerEventData(marker, MidiEventConvertType.Marker));
                    }
                }
            }
            else if (_metaEvent.MetaEventType == MetaEventType.SetTempo)
            {
                if (_metaEvent is TempoEvent tempoEvent)
                {
                    Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, tempoEvent.AbsoluteTime);
                    Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                    Conversion.EventStates.Add(
                        new CurrentTempoEventData(tempoEvent, Collection.MidiEventConvertType.CurrentTempo));
                }
            }

            return MidiConvertResultCode.Success;
        }
    }
}
