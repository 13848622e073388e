/*
 * Keeps pin A's range on the index of the last LSB sentence. With 6 sentences, 5 is appended and
 * made the value, and earlier entries are dropped until the list holds only 5; an empty table
 * yields -1. Nothing changes if the value already matches or if there is no pin A.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_SentenceChange : AbstractRule<int>
    {
        public NY3ABRule_SentenceChange(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            if (OptionFactory.TryGetPin(Project.Pins, PinType.A, out NY3Pin pin) == false)
            {
                return;
            }
            int maxCount = Project.Sentences[StepTableType.LSB].SentenceCollection.Count;
            if (pin.Range.Value != maxCount - 1)
            {
                pin.Range.SentenceList.Add(maxCount - 1);
                pin.Range.Value = maxCount - 1;

                while (pin.Range.SentenceList.Count > 1)
                {
                    pin.Range.SentenceList.RemoveAt(0);
                }
            }
        }
    }
}
