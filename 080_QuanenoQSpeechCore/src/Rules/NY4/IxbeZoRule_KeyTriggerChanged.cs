/*
 * Reruns the input-type rule on every pin in the project when a key trigger setting changes. Each
 * entry of Project.Pins is cast with as, so any entry that is not an NY4Pin becomes null and is
 * filtered out.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_KeyTriggerChanged : AbstractRule<OutputInitialType>
    {
        public IxbeZoRule_KeyTriggerChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            // The hard cast throws InvalidCastException if the project's option is not an
            // NY4Option.
            var option = (NY4Option)Project.Option;

            foreach (var item in Project.Pins
                .Select(item => item.Value as NY4Pin)
                .Where(item => item != null))
            {
                IxbeZoRule.PIN_InputTypeRule(item, option, Project);
            }
        }
    }
}
