/*
 * Handles a move of the pause/resume input pin. While pause/resume is ON, it re-runs the option
 * rules that use key pins. It then runs the full per-pin rule chain first on the previous pin
 * (ExValue) and then on the new pin (Value), so both pins are re-checked against the new
 * assignment.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_PauseResumeInputChanged : AbstractRule<PinType>
	{
		public NY4BBRule_PauseResumeInputChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4Option option = (NY4Option)Project.Option;
			// When pause/resume is OFF, nothing is re-checked here.
			if (option.PauseResume.Value == SwitchType.ON)
			{
				NY4BBRule.OPTION_MotorRecover1Rule(option);
				NY4BBRule.OPTION_MotorRecover2Rule(option);
				NY4BBRule.OPTION_Oky1SelectRule(option);
				NY4BBRule.OPTION_Oky2SelectRule(option);
				NY4BBRule.OPTION_ModeSwitchRule(option);
				NY4BBRule.OPTION_TestModeRule(option);
				NY4BBRule.OPTION_ResetRule(option);
				NY4BBRule.OPTION_MatrixCombinationRule(option);
				NY4Pin pin;
				// If the previous pin is not an NY4 pin, the method returns here, and the new
				// pin's rules are skipped as well.
				if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out pin))
				{
					return;
				}

				NY4BBRule.PIN_IOModeRule(pin, option);
				NY4BBRule.PIN_TriggerModeRule(pin, option);
				NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
				NY4BBRule.PIN_DebounceRule(pin, option);
				NY4BBRule.PIN_InputTypeRule(pin, option, Project);
				NY4BBRule.PIN_ToggleOnOffRule(pin, option);
				NY4BBRule.PIN_TriggerFunctionRule(pin, option);
				NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
				NY4BBRule.PIN_LevelSequentialRule(pin, option);
				NY4BBRule.PIN_EdgeLoopRule(pin, option);
				NY4BBRule.PIN_LoopOnOffRule(pin, option);
				NY4BBRule.PIN_LoopEndRule(pin, option);
				// The sentence range rule closes each pin's chain, after all input and loop rules
				// have run.
				NY4BBRule.SentenceRangeRule(pin, Project, false);
				// The same pin variable is reused for the new pin. If this lookup fails, the
				// changes already made to the previous pin stay applied.
				if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out pin))
				{
					return;
				}

				NY4BBRule.PIN_IOModeRule(pin, option);
				NY4BBRule.PIN_TriggerModeRule(pin, option);
				NY4BBRule.PIN_TriggerMode_2ndRule(pin, option);
				NY4BBRule.PIN_DebounceRule(pin, option);
				NY4BBRule.PIN_InputTypeRule(pin, option, Project);
				NY4BBRule.PIN_ToggleOnOffRule(pin, option);
				NY4BBRule.PIN_TriggerFunctionRule(pin, option);
				NY4BBRule.PIN_OKYResetOnOffRule(pin, Project);
				NY4BBRule.PIN_LevelSequentialRule(pin, option);
				NY4BBRule.PIN_EdgeLoopRule(pin, option);
				NY4BBRule.PIN_LoopOnOffRule(pin, option);
				NY4BBRule.PIN_LoopEndRule(pin, option);
				NY4BBRule.SentenceRangeRule(pin, Project, false);
			}
		}
	}
}
