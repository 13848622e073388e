/*
 * Holds one step's sentence number, sentence text, mute value and number, ordered by those four
 * fields in that sequence.
 */
using System;

namespace Quaneno.SpiEncoder
{
    internal class UndoStep : IComparable<UndoStep>
    {
        internal int SentenceNO { get; set; }
        internal string Sentence { get; set; }
        internal int Mute { get; set; }
        internal int Number { get; set; }

        public int CompareTo(UndoStep other)
        {
            if (this == other) return 0;
            // A null other counts as smaller, so this one sorts after it.
            if (other == null) return 1;

            var sentenceNoCompare = SentenceNO.CompareTo(other.SentenceNO);
            if (sentenceNoCompare != 0) return sentenceNoCompare;

            // Ordinal and case-sensitive; a null Sentence sorts before any non-null text.
            var sentenceTextCompare = string.Compare(Sentence, other.Sentence, StringComparison.Ordinal);
            if (sentenceTextCompare != 0) return sentenceTextCompare;

            var muteCompare = Mute.CompareTo(other.Mute);
            if (muteCompare != 0) return muteCompare;

            return Number.CompareTo(other.Number);
        }
    }
}
