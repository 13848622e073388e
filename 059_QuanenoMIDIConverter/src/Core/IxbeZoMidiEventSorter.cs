/*
 * Supplies the comparison used to order MIDI events for the IxbeZo chip family. The rules are
 * tried in turn and the first non-zero result decides, so every tie-break below only separates
 * events at the same tick. Pairs that match on every rule return 0, which leaves their relative
 * order to whatever sort routine uses the comparison.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using System;

namespace Quaneno.MIDIConverter.Core
{
    public class IxbeZoMidiEventSorter : MidiEventSorterBase
    {
        /// <summary>
        /// Order for IxbeZo: time, then pitch-wheel events last, then command code descending,
        /// then note-off before note-on, then channel and per-type detail.
        /// </summary>
        public override Comparison<MidiEvent> GetComparison() => (x, y) =>
        {
            // AbsoluteTime昇順
            var timeResult = x.AbsoluteTime.CompareTo(y.AbsoluteTime);
            if (timeResult != 0) return timeResult;

            // ピッチイベントの場合は優先度順イベントに似ているため先にチェックする
            var pitchWheelEventX = x as PitchWheelChangeEvent;
            var pitchWheelEventY = y as PitchWheelChangeEvent;
            // Two pitch-wheel events compare by channel and then by pitch value. When both match,
            // they fall through to the general rules below.
            if (pitchWheelEventX != null && pitchWheelEventY != null)
            {
                var channelIdResult = pitchWheelEventX.Channel.CompareTo(pitchWheelEventY.Channel);
                if (channelIdResult != 0)
                {
                    return channelIdResult;
                }

                var pitchResult = pitchWheelEventX.Pitch.CompareTo(pitchWheelEventY.Pitch);
                if (pitchResult != 0)
                {
                    return pitchResult;
                }
            }

            // When only one of the pair is a pitch-wheel event, that event always goes after the
            // other. For example, a pitch bend and a note-on at tick 480 sort as note-on, then
            // pitch bend.
            if (x is PitchWheelChangeEvent && !(y is PitchWheelChangeEvent)) return 1;
            if (!(x is PitchWheelChangeEvent) && y is PitchWheelChangeEvent) return -1;
            //--

            // コマンドコード順：NoteOff -> MetaEvent -> ControlChangeEvent -> NoteOn
            var commandResult = y.CommandCode.CompareTo(x.CommandCode);
            // The arguments are swapped (y against x), so the larger command code sorts first.
            // Only events with equal codes reach the note-off/note-on check below, so that check
            // orders those two types only when they report the same code.
            if (commandResult != 0) return commandResult;

            // NoteOffEventとNoteOnEventの情報がともにサメタ取る場合は先にNoteOffEventを処理する。
            if (x is NoteOffEventSet && y is NoteOnEventInfo) return -1;
            if (x is NoteOnEventInfo && y is NoteOffEventSet) return 1;
            //--

            // Channel値昇順
            var channelResult = x.Channel.CompareTo(y.Channel);
            // The channel rule applies to all remaining event kinds, so the type-specific rules
            // below only ever compare events on the same channel.
            if (channelResult != 0) return channelResult;

            // ノートオン側の情報は音程、ベロシティ昇順
            var noteOnX = x as NoteOnEventInfo;
            var noteOnY = y as NoteOnEventInfo;
            // Note-ons compare by note number, velocity, length and finally GlobalSerialNumber,
            // all ascending. The serial number gives two otherwise identical notes a fixed order
            // instead of 0.
            if (noteOnX != null && noteOnY != null)
            {
                var noteNumberResult = noteOnX.NoteNumber.CompareTo(noteOnY.NoteNumber);
                if (noteNumberResult != 0) return noteNumberResult;

                var velocityResult = noteOnX.Velocity.CompareTo(noteOnY.Velocity);
                if (velocityResult != 0) return velocityResult;

                // 手動実行で重複音符を整理したものの処理順序をチェック用の昇順
                var lenghtResult = noteOnX.NoteLength.CompareTo(noteOnY.NoteLength);
                if (lenghtResult != 0) return lenghtResult;

                // NoteNumber、Velocity、nodeLengthが同じ場合は、付加必ず同時、同位置で発声する
                // 音符に差異が発生するため、順序を崩さないために一連番号順で比較する。
                var globalSerialResult = noteOnX.GlobalSerialNumber.CompareTo(noteOnY.GlobalSerialNumber);
                if (globalSerialResult != 0) return globalSerialResult;
            }

            //NoteOffEvent側の情報は音程、ベロシティ、長さ昇順
            var noteOffX = x as NoteOffEventSet;
            var noteOffY = y as NoteOffEventSet;
            // Note-offs use the same four ascending keys as note-ons, ending with the serial
            // number.
            if (noteOffX != null && noteOffY != null)
            {
                var noteNumberResult = noteOffX.NoteNumber.CompareTo(noteOffY.NoteNumber);
                if (noteNumberResult != 0) return noteNumberResult;

                var velocityResult = noteOffX.Velocity.CompareTo(noteOffY.Velocity);
                if (velocityResult != 0) return velocityResult;

                var noteLengthResult = noteOffX.NoteLength.CompareTo(noteOffY.NoteLength);
                if (noteLengthResult != 0) return noteLengthResult;

                var globalSerialResult = noteOffX.GlobalSerialNumber.CompareTo(noteOffY.GlobalSerialNumber);
                if (globalSerialResult != 0) return globalSerialResult;
            }
            //--

            //コントロールイベント側の情報は、コントローラー名順
            var ccEventX = x as ControlChangeEvent;
            var ccEventY = y as ControlChangeEvent;
            // Control changes compare by controller number. Only a pair of ChannelVolume events
            // goes on to compare values, so volume 64 sorts before volume 100. Other pairs with
            // the same controller fall through and end at 0.
            if (ccEventX != null && ccEventY != null)
            {
                var ccEventCompare = ccEventX.Controller.CompareTo(ccEventY.Controller);
                if (ccEventCompare != 0)
                {
                    return ccEventCompare;
                }

                // チャンネル音量は値の昇順
                if (ccEventX.Controller == MidiController.ChannelVolume && ccEventY.Controller == MidiController.ChannelVolume)
                {
                    var controllerValueResult = ccEventX.ControllerValue.CompareTo(ccEventY.ControllerValue);
                    if (controllerValueResult != 0)
                    {
                        return controllerValueResult;
                    }
                }
            }

            // マーカーの登録順を保つために番号順に比較する。
            var metaEventX = x as MetaEvent;
            var metaEventY = y as MetaEvent;
            // Meta events compare by MetaEventType with the arguments swapped, so the larger type
            // comes first. Two text events whose texts both parse as an InsertMarker then sort by
            // marker number ascending. If either text fails to parse, the pair stays equal.
            if (metaEventX != null && metaEventY != null)
            {
                var commandCodeResult = metaEventY.MetaEventType.CompareTo(metaEventX.MetaEventType);
                if (commandCodeResult != 0)
                {
                    return commandCodeResult;
                }

                var textEventX = metaEventX as TextEvent;
                var textEventY = metaEventY as TextEvent;
                if (textEventX != null && textEventY != null)
                {
                    if (InsertMarker.TryParse(textEventX.Text, out var tagX) && InsertMarker.TryParse(textEventY.Text, out var tagY))
                    {
                        var result4 = tagX.Number.CompareTo(tagY.Number);
                        if (result4 != 0) return result4;
                    }
                }
            }
            //--

            return 0;
        };
    }
}
