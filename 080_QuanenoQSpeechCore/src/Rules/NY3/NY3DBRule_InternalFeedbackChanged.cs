/*
 * Reacts to a change of the internal feedback setting. It first re-runs the option rules, the
 * sentence range rules for pins 35 and 41, and the step table rule, and then recomputes the total
 * ROM size. Next it resets pins 35 and 41 and forces to input whichever pin the new feedback type
 * uses. Last, it rebuilds the output signal of those pins for both sentence pages.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_InternalFeedbackChanged : AbstractRule<InternalFeedbackType>
    {
        public NY3DBRule_InternalFeedbackChanged(QSpeechProject project) : base(project)
		{
        }

        public override void Excuse()
        {
			var option = (NY3Option)Project.Option;

            NY3DBRule.OPTION_MotorRecoverRule(Project);
            NY3DBRule.OPTION_SpecialSCRule(Project);
            NY3DBRule.OPTION_AntiNoiseDebounceRule(Project);
            NY3DBRule.OPTION_OKY1Sentence(Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN35, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN41, Project);
            NY3DBRule.OKYStepTableRule(Project);
            Project.CaculateTotalRomSize();

            // The reset runs before the forced input, so for a pin the new feedback type uses, the
            // input set below overrides whatever IO mode the reset chose.
            ResetPin(PinType.PIN35, option);
            ResetPin(PinType.PIN41, option);

            // Maps each pin to the feedback types that need it. SelectK2 and SelectK3 use PIN35,
            // and Debounce uses PIN41.
            var _feedbackPins = new Dictionary<PinType, InternalFeedbackType[]>();

			_feedbackPins.Add(PinType.PIN35, new InternalFeedbackType[] 
															{
                                                                InternalFeedbackType.SelectK2,
                                                                InternalFeedbackType.SelectK3
                                                            }
			    );

            _feedbackPins.Add(PinType.PIN41, new InternalFeedbackType[] {
                                                                InternalFeedbackType.Debounce
                                                            }
            );

            // Picks the pins whose list holds the new value. For example, Value = Debounce matches
            // only PIN41, so only PIN41 becomes an input. A value in neither list forces no pin.
            foreach (var type in _feedbackPins.Where(item => item.Value.Any(type => type == Value)).Select(item => item.Key))
			{
                Project.Pins[type].IO.Value = PinIoModeType.Input;
            }

            // Only pins 35 and 41 that exist in the project are taken, and each one is processed
            // for both sentence lists.
            foreach (var kvp in OptionFactory.GetPins<NY3Pin>(Project.Pins).Where(kvp => new PinType[] { PinType.PIN35, PinType.PIN41 }.Any(type => type == kvp.Value.PinType)))
            {
                NY3DBRule.OutputSignalRule(Project.Chip.ICSeries, Project.Sentences, option, kvp.Value);
                NY3DBRule.OutputSignalRule(Project.Chip.ICSeries, Project.Sentences_Page2, option, kvp.Value);
            }
        }

        private void ResetPin(PinType type, NY3Option option)
        {
            // A pin missing from the project is skipped without any change.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, type, out var pin))
                return;

            NY3DBRule.PIN_IOModeRule(pin, option);

            if (pin.IO.Value == PinIoModeType.Input)
            {
                // The output type rule applies only to PIN35. PIN41 gets just the trigger rules.
                if(type == PinType.PIN35)
					NY3DBRule.PIN_OutputTypeRule(pin, Project);

                NY3DBRule.PIN_TriggerModeRule(pin, option);
                NY3DBRule.PIN_TriggerMode_2ndRule(pin, option);
            }
        }
    }
}
