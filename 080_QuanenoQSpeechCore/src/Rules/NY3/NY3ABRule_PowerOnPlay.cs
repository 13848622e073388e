/*
 * When the power-on play switch changes, first re-runs the power-on loop option rule. It then runs
 * pin A's rules for IO mode, output type, input type, trigger function, debounce and trigger mode,
 * and finally the sentence rule. Without pin A nothing runs.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_PowerOnPlay : AbstractRule<SwitchType>
    {
        public NY3ABRule_PowerOnPlay(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            if (OptionFactory.TryGetPin(Project.Pins, PinType.A, out NY3Pin pin) == false)
            {
                return;
            }
            NY3ABRule.OPTION_PowerOnLoopRule(option);
            NY3ABRule.IOModeRule(option, pin);
            NY3ABRule.OutputTypeRule(pin, Project.Chip.Value);
            NY3ABRule.InputTypeRule(pin);
            NY3ABRule.TriggerFunctionRule(pin);
            NY3ABRule.DebounceRule(pin);
            NY3ABRule.TriggerModeRule(pin, option);
            NY3ABRule.SentenceRule(Project);
        }
    }
}
