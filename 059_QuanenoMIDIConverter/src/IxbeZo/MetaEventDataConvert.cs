/*
 * Converts one MIDI meta event into IxbeZo conversion entries, and only marker text and tempo
 * events are handled. For either kind it first moves the shared timeline in Conversion to the
 * event's absolute time. It then passes the resulting delta to AppendDeltaTimeEvent and adds its
 * own entry to EventStates, so each delta and its event stay paired in order. Other meta types add
 * nothing and still return Success. So does marker text that fails to parse or that parses to
 * another marker type.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZoTone;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class MetaEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        /// <summary>
        /// Highest marker number accepted; a larger number stops conversion with E0028.
        /// </summary>
        private const int MaxMarkerNumber = 255;

        /// <summary>
        /// Maximum number of markers that can be displayed
        /// </summary>
        private const int MaxShowMarkerNumber = 64 - 1;

        private readonly MetaEvent _metaEvent;

        internal MetaEventDataConvert(IxbeZoConvertMidiEventData convertMidiEventData, MetaEvent metaEvent, IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            this._metaEvent = metaEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (this._metaEvent.MetaEventType == MetaEventType.MarkerText)
            {
                if (this._metaEvent is TextEvent textEvent && InsertMarker.TryParse(textEvent.Text, out var marker))
                {
                    // Only plain markers and insert-jump markers are converted; any other parsed
                    // marker type is dropped without a message.
                    if (marker.MarkerType == InsertMarker.Type.Marker || marker.MarkerType == InsertMarker.Type.InsertJump)
                    {
                        // The check runs before the timeline is touched, so a rejected marker
                        // leaves no delta entry behind.
                        if (marker.Number > MaxMarkerNumber)
                        {
                            Message(MidiErrorCode.E0028, textEvent, MaxMarkerNumber);
                            return MidiConvertResultCode.Error;
                        }

                        this.Conversion.TimeLine = this.Conversion.UpdateTimeLine(this.Conversion.TimeLine, textEvent.AbsoluteTime);
                        this.Conversion.AppendDeltaTimeEvent((int)this.Conversion.TimeLine.DeltaTime);

                        // The marker number decides the entry size: marker 10 gives a
                        // ShortMarkerEventData, while marker 100 gives a MarkerEventData.
                        IxbeZoMidiEventConvertDataBase convertMidiEventData = marker.Number <= MaxShowMarkerNumber ?
                            (IxbeZoMidiEventConvertDataBase)new ShortMarkerEventData(marker, MidiEventConvertType.ShortMarker) :
                            (IxbeZoMidiEventConvertDataBase)new MarkerEventData(marker, MidiEventConvertType.Marker);

                        this.Conversion.EventStates.Add(convertMidiEventData);
                    }
                }
            }

            // This is a separate check rather than else-if, but an event has only one meta type,
            // so at most one branch runs.
            if (this._metaEvent.MetaEventType == MetaEventType.Tempo)
            {
                if (this._metaEvent is TempoEvent tempoEvent)
                {
                    this.Conversion.TimeLine = this.Conversion.UpdateTimeLine(this.Conversion.TimeLine, tempoEvent.AbsoluteTime);
                    this.Conversion.AppendDeltaTimeEvent((int)this.Conversion.TimeLine.DeltaTime);

                    this.Conversion.EventStates.Add(new CurrentTempoEventData(
                        tempoEvent,
                        MidiEventConvertType.CurrentTempo));
                }
            }

            // Reached for every event that was not rejected, including meta types neither branch
            // handles.
            return MidiConvertResultCode.Success;
        }
    }
}
