/*
 * List of event codes built on TCollection, with an optional initial capacity and a settable MIDI
 * channel number that the collection itself never reads.
 */
namespace Quaneno.Md2FileConverter
{
    class EventCodeCollection : TCollection<EventCode>
    {
        internal EventCodeCollection() : base() { }
        internal EventCodeCollection(int capacity) : base(capacity) { }

        /// <summary>
        /// MidiチャンネルのMidiチャンネルを設定する
        /// </summary>
        internal int MidiChannel { get; set; }
    }
}
