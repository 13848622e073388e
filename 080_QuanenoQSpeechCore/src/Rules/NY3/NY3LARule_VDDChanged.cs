/*
 * When VDD changes, regenerates the output-current text of every NY3 pin for the new voltage. Pins
 * of another type, or an option that is not an NY3Option, are left unchanged.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_VDDChanged:AbstractRule<VoltageType>
    {
        public NY3LARule_VDDChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            foreach (var kvp in this.Project.Pins)
            {
                var pin = kvp.Value as NY3Pin;
                if (pin != null)
                {
                    NY3Option option = this.Project.Option as NY3Option;
                    if (option != null)
                    {
                        NY3LARule.ModifyOutputCurrentString(pin.OutputOption, option.VDD.Value);
                    }
                }
            }
        }
    }
}
