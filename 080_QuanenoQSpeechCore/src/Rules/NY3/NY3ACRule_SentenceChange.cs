/*
 * When the number of sentences changes, points pin 0's range at the last sentence of the OKY1
 * table and trims the range list down to that one entry.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    /// <summary>
    /// 문장 갯수 변경
    /// </summary>
    internal class NY3ACRule_SentenceChange : AbstractRule<int> {
        public NY3ACRule_SentenceChange(QSpeechProject project) : base(project) { }

        /// <summary>
        /// 문장의 갯수가 변경되면 Pin0 Range로 연결함
        /// </summary>
        public override void Excuse() { 
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN0, out var nPin))
                return;

            int count = Project.Sentences[StepTableType.OKY1].SentenceCollection.Count;

            // Example: with 4 sentences, Range becomes 3 and SentenceList is trimmed from the
            // front until only 3 remains. With no sentences the index is -1. An unchanged range
            // leaves the list alone.
            if (nPin.Range.Value != count - 1) {
                nPin.Range.SentenceList.Add(count - 1);
                nPin.Range.Value = count - 1;

                while (nPin.Range.SentenceList.Count > 1) {
                    nPin.Range.SentenceList.RemoveAt(0);
                }
            }
        }
    }
}
