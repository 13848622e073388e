/*
 * Handles MIDI meta events, queuing chip events for repeat markers and tempo changes and ignoring
 * every other kind. A marker's text must parse as an InsertMarker of type MelodyRepeat or Repeat.
 * Its number then selects a one-word short marker (up to 15), a two-word long marker (up to 255),
 * or an error. Before any event is queued, the shared timeline is advanced to the event's absolute
 * time and a delta-time event is appended, so each queued event follows its delay in EventStates.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class MetaEventDataConvert : IxbeZoToneEventConvertFunctionBase
    {
        /// <summary>
        /// Largest number the long marker's 8-bit field can carry. MaxMarkerNumber is the largest
        /// the short marker's 4-bit field can carry.
        /// </summary>
        const int MaxLongMarkerNumber = 255 * 1;
        const int MaxMarkerNumber = 15;

        readonly MetaEvent _metaEvent;

        internal MetaEventDataConvert(IxbeZoToneConvertMidiEventData convertMidiEventData, MetaEvent metaEvent, IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _metaEvent = metaEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_metaEvent.MetaEventType == MetaEventType.Marker)
            {
                if (_metaEvent is TextEvent textEvent)
                {
                    if (InsertMarker.TryParse(textEvent.Text, out InsertMarker insertMarker))
                    {
                        // Stays null for marker types other than the two repeat types. In that
                        // case nothing is queued and the timeline is not advanced.
                        IxbeZoToneEventConvertDataBase eventState = null;
                        if (insertMarker.MarkerType == InsertMarker.Type.MelodyRepeat ||
                            insertMarker.MarkerType == InsertMarker.Type.Repeat)
                        {
                            // Example: 300 is rejected with E0028, 20 becomes a
                            // LongMarkerEventData, and 7 becomes a MarkerEventData of type
                            // ShortMarker.
                            if (insertMarker.Number > MaxLongMarkerNumber)
                            {
                                // 超過エラー
                                Message(MidiErrorCode.E0028, textEvent, MaxLongMarkerNumber);
                                // Returning Error here ends handling of this event without
                                // touching the timeline or EventStates.
                                return MidiConvertResultCode.Error;
                            }
                            else if (insertMarker.Number > MaxMarkerNumber)
                            {
                                eventState = new LongMarkerEventData(insertMarker, MidiEventConvertType.Marker);
                            }
                            else
                            {
                                eventState = new MarkerEventData(insertMarker, MidiEventConvertType.ShortMarker);
                            }
                        }

                        if (eventState != null)
                        {
                            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, textEvent.AbsoluteTime);
                            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);

                            Conversion.EventStates.Add(eventState);

                        }
                    }
                }
            }
            // Checked independently of the marker branch. A meta event has only one type, so at
            // most one of the two branches runs.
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
