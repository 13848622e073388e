/*
 * Reacts to the table random switch by re-deriving PIN35. Its IO mode is set first, and when it is
 * an input, its output type, input type and trigger function follow. Turning the switch on forces
 * PIN35 to input.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_TableRandomChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_TableRandomChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
			var option = (NY3Option)Project.Option;

            // Without PIN35, nothing runs, not even the one-wire rule.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins,PinType.PIN35, out var pin))
                return;

            NY3DBRule.PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                NY3DBRule.PIN_OutputTypeRule(pin, Project);
                NY3DBRule.PIN_InputTypeRule(pin, option);
                NY3DBRule.PIN_TriggerFunctionRule(pin, option);
            }

            // With the switch on, PIN35 stays an input whatever the IO rule chose.
            if(Value == SwitchType.ON)
			{
                pin.IO.Value = PinIoModeType.Input;
			}
            
            // The one-wire rule runs last, so it sees PIN35's final IO mode.
            NY3DBRule.OPTION_OneWireRule(Project);
        }
    }
}
