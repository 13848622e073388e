/*
 * Converts a MIDI meta event into queued chip events, handling two kinds and ignoring the rest
 * with a success result. A marker whose text InsertMarker.TryParse accepts, and whose marker type
 * is Enum or Other, becomes a user-defined event. A set-tempo event becomes a current-tempo event.
 * In both cases the shared timeline is updated to the event's absolute time before the entry is
 * created, the entry takes its delta from the updated timeline, and that delta is then passed to
 * AppendLongDeltaTimeEvent.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;

namespace Quaneno.MIDIConverter.VALRATRA
{
    class MetaEventDataConvert : NY7MidiEventConvertFunctionBase
    {
        private readonly MetaEvent _metaEvent;

        /// <summary>
        /// メタ情報変換用コンストラクタ。
        /// </summary>
        /// <param name="convertMidiEventData">Midiイベント変換用データ。</param>
        /// <param name="metaEvent"> Midiメタイベント。 </param>
        /// <param name="config">コンバートキュー変換時の付属情報。</param>
        internal MetaEventDataConvert(NY7ConvertMidiEventData convertMidiEventData,
            MetaEvent metaEvent, NY7QMidiConfig config)
            : base(convertMidiEventData, config)
        {
            this._metaEvent = metaEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            

            // 特殊イベント（ユーザー定義イベント）
            if (_metaEvent.MetaEventType == MetaEventType.Marker)
            {
                // Both conditions must hold. A marker that is not a TextEvent, or whose text does
                // not parse, is skipped without touching the timeline.
                if( _metaEvent is TextEvent tEvent &&
                    InsertMarker.TryParse(tEvent.Text,out var userDefEvent))
                {
                    // 種類： Enum, Other-->定数、その他は処理なし
                    if(userDefEvent.MarkerType == InsertMarker.Type.Enum || userDefEvent.MarkerType == InsertMarker.Type.Other)
                    {
                        // The timeline update must come first, because the new entry copies
                        // TimeLine.DeltaTime when it is constructed.
                        Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, tEvent.AbsoluteTime);
                        Conversion.EventStates.Add(new UserDefMidiEventData((int)Conversion.TimeLine.DeltaTime, userDefEvent, MidiEventConvertType.UserDefMidiEvent));
                        Conversion.AppendLongDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                    }
                }
            }

            // テンポイベント
            if (_metaEvent.MetaEventType == MetaEventType.SetTempo)
            {
                // The pattern match guards the cast, so a SetTempo meta event of any other class
                // adds nothing.
                if (_metaEvent is TempoEvent tempoEvent)
                {
                    Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, tempoEvent.AbsoluteTime);
                    Conversion.EventStates.Add(new CurrentTempoEventData((int)Conversion.TimeLine.DeltaTime, tempoEvent,
                        MidiEventConvertType.CurrentTempo));
                    Conversion.AppendLongDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                }
            }

            // Success is returned even when nothing was queued.
            return MidiConvertResultCode.Success;
        }
    }
}
