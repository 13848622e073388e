/*
 * Supplies a comparison that reports every pair of MIDI events as equal, so a sort using it
 * imposes no order of its own.
 */
using NAudio.Midi;
using System;

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// ソートを行わないMIDIイベントのSorterクラス
    /// </summary>
    public class NoSortMidiEventSorter : MidiEventSorterBase
    {
        /// <summary>
        /// ソート用ディレゲートのオブジェクトを取得
        /// </summary>
        /// <returns></returns>
        public override Comparison<MidiEvent> GetComparison()
        {
            return (x, y) => 0;
        }
    }
}
