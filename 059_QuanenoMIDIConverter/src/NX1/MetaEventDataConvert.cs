/*
 * Converts MIDI meta events. Loop start and loop end markers found in text events, and tempo
 * changes, become timed events in the converter's list. Other meta events, other marker types and
 * unparsable text are ignored, and every path reports Success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NX1;

internal class MetaEventDataConvert : NX1MidiEventConvertFunctionBase
{
    private readonly MetaEvent _metaEvent;

    public MetaEventDataConvert(NX1ConvertMidiEventData convertMidiEventData, MetaEvent metaEvent,
        NX1QMidiConfig config)
        : base(convertMidiEventData, config)
    {
        _metaEvent = metaEvent;
    }

    public override MidiConvertResultCode Execute()
    {
        if (_metaEvent.MetaEventType == MetaEventType.TextEvent)
        {
            if (_metaEvent is TextEvent textEvent)
            {
                // Text that InsertMarker cannot parse is treated as an ordinary text event.
                if (InsertMarker.TryParse(textEvent.Text, out var marker))
                {
                    if (marker.MarkerType == InsertMarker.Type.LoopStart ||
                        marker.MarkerType == InsertMarker.Type.LoopEnd)
                    {
                        var realTime =
                            (int)Conversion.CalculateRealTimeForTimeBase(textEvent.AbsoluteTime,
                                Conversion.FirstTempoEvent.Tempo);
                        Conversion.EventStates.Add(
                            new MarkerEventData(MidiEventConvertType.Marker, realTime, marker));
                    }
                }
            }
        }

        if (_metaEvent.MetaEventType == MetaEventType.Tempo)
        {
            if (_metaEvent is TempoEvent tempoEvent)
            {
                var firstDelta = Conversion.FirstTempoEvent.AbsoluteTime;
                var firstTempo = Conversion.FirstTempoEvent.Tempo;

                // The first tempo event is the base for every time conversion, so it is not
                // emitted again. A different tempo at the same tick, or the same tempo at a later
                // tick, is still emitted. Tempos are compared as truncated ints.
                if (firstDelta == tempoEvent.AbsoluteTime && (int)firstTempo == (int)tempoEvent.Tempo)
                {
                    return MidiConvertResultCode.Success;
                }

                // Even a tempo change is timed with the first tempo.
                var realTime =
                    (int)Conversion.CalculateRealTimeForTimeBase(tempoEvent.AbsoluteTime,
                        Conversion.FirstTempoEvent.Tempo);

                Conversion.EventStates.Add(
                    new TempoEventData(MidiEventConvertType.CurrentTempo, realTime, tempoEvent, false));
            }
        }

        return MidiConvertResultCode.Success;
    }
}
