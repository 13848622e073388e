/*
 * When the power-on loop switch changes, re-runs pin A's rules in a fixed order: IO mode, output
 * type, input type, trigger function, debounce, then trigger mode. It returns early when there is
 * no pin A, and the cast throws when the option is not an NY3Option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_PowerOnLoop : AbstractRule<SwitchType>
    {
        public NY3ABRule_PowerOnLoop(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            if (OptionFactory.TryGetPin(Project.Pins, PinType.A, out NY3Pin pin) == false)
            {
                return;
            }
            NY3ABRule.IOModeRule(option, pin);
            NY3ABRule.OutputTypeRule(pin, Project.Chip.Value);
            NY3ABRule.InputTypeRule(pin);
            NY3ABRule.TriggerFunctionRule(pin);
            NY3ABRule.DebounceRule(pin);
            NY3ABRule.TriggerModeRule(pin, option);
        }
    }
}
