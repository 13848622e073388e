/*
 * Reacts to a key trigger change by running the input-type rule over the project's pins; the
 * changed value itself is never read.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_KeyTriggerChanged : AbstractRule<OutputInitialType>
    {
        public NY4PlusRule_KeyTriggerChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            // The as-cast yields null for pins of any other type and the Where drops those, so
            // only NY4 pins are visited.
            foreach (NY4Pin pin in this.Project.Pins.Select<KeyValuePair<PinType, IPin>, NY4Pin>(item => item.Value as NY4Pin).Where<NY4Pin>(item => item != null))
            {
                NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            }
        }
    }
}
