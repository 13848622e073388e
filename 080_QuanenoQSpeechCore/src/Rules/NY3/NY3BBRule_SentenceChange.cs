/*
 * Keeps PIN0's sentence range pointing at the last OKY sentence whenever the sentence count
 * changes. Nothing happens when TryGetPin finds no NY3 PIN0.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_SentenceChange : AbstractRule<int>
    {
        public NY3BBRule_SentenceChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (!OptionFactory.TryGetPin(Project.Pins, Bin.Core.Options.PinType.PIN0, out NY3Pin pin))
                return;

            var count = Project.Sentences[Bin.Core.Options.StepTableType.OKY].SentenceCollection.Count;
            // The target index is count - 1. For example, with 5 OKY sentences the target is 4: 4
            // is appended, Range.Value becomes 4, and entries are removed from the front until
            // only that 4 remains. An empty collection gives -1 and goes through the same steps.
            if (pin.Range.Value != count - 1)
            {
                pin.Range.SentenceList.Add(count - 1);
                pin.Range.Value = count - 1;

                while (pin.Range.SentenceList.Count > 1)
                    pin.Range.SentenceList.RemoveAt(0);
            }
        }
    }
}
