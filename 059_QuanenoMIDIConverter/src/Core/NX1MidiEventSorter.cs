/*
 * Supplies a simpler MIDI event ordering for the NX1 family. The rules are applied in turn until
 * one differs: time, command code, channel, then type-specific keys. Unlike the other sorters
 * here, it has no pitch-wheel rule, it compares NAudio's own NoteOnEvent, and it has no note-off
 * or serial-number keys.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using System;

namespace Quaneno.MIDIConverter.Core
{
    public class NX1MidiEventSorter : MidiEventSorterBase
    {
        public override Comparison<MidiEvent> GetComparison() => (x, y) =>
        {
            // AbsoluteTime昇順
            var timeResult = x.AbsoluteTime.CompareTo(y.AbsoluteTime);
            if (timeResult != 0) return timeResult;

            // コマンドコード順：NoteOff -> MetaEvent -> ControlChangeEvent -> NoteOn
            var commandResult = y.CommandCode.CompareTo(x.CommandCode);
            // The arguments are swapped, so at a given time the event with the larger command code
            // comes first.
            if (commandResult != 0) return commandResult;

            // Channel値昇順
            var channelResult = x.Channel.CompareTo(y.Channel);
            if (channelResult != 0) return channelResult;

            // ノートオン側の情報は音程、ベロシティ昇順
            var noteOnX = x as NoteOnEvent;
            var noteOnY = y as NoteOnEvent;
            // Two note-ons on the same channel order by note number, velocity, then NoteLength,
            // all ascending. Notes that match on all three fall through.
            if (noteOnX != null && noteOnY != null)
            {
                var noteNumberResult = noteOnX.NoteNumber.CompareTo(noteOnY.NoteNumber);
                if (noteNumberResult != 0) return noteNumberResult;

                var velocityResult = noteOnX.Velocity.CompareTo(noteOnY.Velocity);
                if (velocityResult != 0) return velocityResult;

                // 手動実行で重複音符を整理したものの処理順序をチェック用の昇順
                var lenghtResult = noteOnX.NoteLength.CompareTo(noteOnY.NoteLength);
                if (lenghtResult != 0) return lenghtResult;
            }

            var ccEventX = x as ControlChangeEvent;
            var ccEventY = y as ControlChangeEvent;
            // Control changes order by controller number. Only ChannelVolume pairs also compare
            // values, so volume events of 80 and 40 sort 40 first.
            if (ccEventX != null && ccEventY != null)
            {
                var result1 = ccEventX.Controller.CompareTo(ccEventY.Controller);
                if (result1 != 0)
                {
                    return result1;
                }

                // チャンネル音量は値の昇順
                if (ccEventX.Controller == MidiController.ChannelVolume && ccEventY.Controller == MidiController.ChannelVolume)
                {
                    var result2 = ccEventX.ControllerValue.CompareTo(ccEventY.ControllerValue);
                    if (result2 != 0)
                    {
                        return result2;
                    }
                }
            }

            // マーカーの登録順を保つために番号順に比較する。
            var metaEventX = x as MetaEvent;
            var metaEventY = y as MetaEvent;
            // Meta events order by type, larger first. Text events whose texts both parse as an
            // InsertMarker then keep marker-number order.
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

            // Pairs equal on every rule return 0, so their final order depends on the sort
            // routine.
            return 0;
        };
    }
}
