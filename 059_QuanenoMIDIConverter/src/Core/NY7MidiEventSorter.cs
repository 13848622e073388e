using System;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// New YMZ7 MDIファイル用イベントコンパレータ
    /// </summary>
    public class NY7MidiEventSorter : MidiEventSorterBase
    {
        /// <summary>
        /// MDIファイル用イベントコンパレータ
        /// </summary>
        /// <returns>ソート比較</returns>
        public override Comparison<MidiEvent> GetComparison()
        {
            // Events are ordered by absolute time, then by command code with the higher code
            // first, then by event kind and channel. Ties not broken by any rule compare equal.
            Comparison<MidiEvent> sortVALRATRA = new Comparison<MidiEvent>((x, y) =>
            {
                //時刻
                int comp = x.AbsoluteTime.CompareTo(y.AbsoluteTime);
                if (comp != 0) return comp;
                //コマンド(デュレーション：1 ＞ ボリューム :7 ＞ ！ノートオン　＞　ピッチベンド：E　＞ソング名：FF=03 ＞ インサートコード ：FF=06)
                comp = y.CommandCode.CompareTo(x.CommandCode);
                if (comp != 0) return comp;
                //ノートオフの前にノートオンがあった場合はnoteOffを優先する
                if (x is NoteOffEventSet && y is NoteOnEventInfo) return -1;
                else if (x is NoteOnEventInfo && y is NoteOffEventSet) return 1;
                //チャンネル(0-15)
                comp = x.Channel.CompareTo(y.Channel);
                // The channel is compared only after command code and the note-off before note-on
                // rule, so channel never splits those groups.
                if (comp != 0) return comp;
                //拡張テーブル
                NoteOnEventInfo v1 = x as NoteOnEventInfo;
                NoteOnEventInfo v2 = y as NoteOnEventInfo;
                //ノートオンの時は、ノートNo >ベロシティ>　デュレーションの優先度でソート
                if (v1 != null && v2 != null)
                {
                    // Two note-ons on the same tick and channel fall back to note number, then
                    // velocity, then length, all ascending, so their order is repeatable.
                    comp = v1.NoteNumber.CompareTo(v2.NoteNumber);
                    if (comp != 0) return comp;
                    comp = v1.Velocity.CompareTo(v2.Velocity);
                    if (comp != 0) return comp;
                    comp = v1.NoteLength.CompareTo(v2.NoteLength);
                    if (comp != 0) return comp;
                }
                //ノートオフの時は、ノートNo >ベロシティ>　デュレーションの優先度でソート
                NoteOffEventSet v4 = x as NoteOffEventSet;
                NoteOffEventSet v5 = y as NoteOffEventSet;
                if (v4 != null && v5 != null)
                {
                    // Note-offs use the same ascending tie-break as note-ons.
                    comp = v4.NoteNumber.CompareTo(v5.NoteNumber);
                    if (comp != 0) return comp;
                    comp = v4.Velocity.CompareTo(v5.Velocity);
                    if (comp != 0) return comp;
                    comp = v4.NoteLength.CompareTo(v5.NoteLength);
                    if (comp != 0) return comp;
                }
                //C-ON
                ControlChangeEvent v6 = x as ControlChangeEvent;
                ControlChangeEvent v7 = y as ControlChangeEvent;
                if (v6 != null && v7 != null)
                {
                    // Control changes sort by controller number first. Values are compared only
                    // when both events are main volume, so the smaller volume goes first.
                    comp = v6.Controller.CompareTo(v7.Controller);
                    if (comp != 0) return comp;
                    //ボリュームの時は、ControllerおよびControllerValueの順で比較する
                    if (v6.Controller == MidiController.MainVolume && v7.Controller == MidiController.MainVolume)
                    {
                        //値の小さいものを優先する
                        comp = v6.ControllerValue.CompareTo(v7.ControllerValue);
                        if (comp != 0) return comp;
                    }
                }
                //メタイベント
                MetaEvent v9 = x as MetaEvent;
                MetaEvent v10 = y as MetaEvent;
                if (v9 != null && v10 != null)
                {
                    //メタイベントコードの大きい方が優先
                    comp = v10.MetaEventType.CompareTo(v9.MetaEventType);
                    if (comp != 0) return comp;
                    //インサートコードの時は、マーカー番号の昇順
                    TextEvent v11 = v9 as TextEvent;
                    TextEvent v12 = v10 as TextEvent;
                    if (
                        v11 != null && v12 != null &&
                        InsertMarker.TryParse(v11.Text, out InsertMarker m1) &&
                        InsertMarker.TryParse(v12.Text, out InsertMarker m2)
                        )
                    {
                        // Insert markers are ordered by ascending marker number only when both
                        // texts parse. Otherwise they compare equal.
                        comp = m1.Number.CompareTo(m2.Number);
                        if (comp != 0) return comp;
                    }
                }
                return 0;
            });
            return sortVALRATRA;
        }
    }
}
