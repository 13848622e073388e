/*
 * Runs a fixed list of NY2CARule checks when the project's option is an NY2Option, and does
 * nothing for any other option type. Excuse calls the option and sentence rules once each, in the
 * order listed. It then visits every project pin value that is an NY2Pin and applies the four pin
 * rules to it, pin by pin.
 */
using System.Linq;
using System.Xml.Serialization;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_AlarmSnooze_Changed : QTone.Core.Rules.AbstractRule<SwitchType>
    {
        public NY2CARule_AlarmSnooze_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Despite its name, the local project holds the option, while Project is the
            // QToneProject from the base class. The as-cast gives null for other option types.
            var project = Project.Option as NY2Option;

            if (project != null)
            {
                NY2CARule.OPTION_AlarmSnooze_Key_Rule(Project, project);
                NY2CARule.OPTION_ModeSwitch_Rule(Project, project);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(Project, project);
                NY2CARule.OPTION_MotorRecover_Rule(Project, project);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(project);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(Project, project);
                NY2CARule.OPTION_Toggle_Rule(Project, project);
                NY2CARule.OPTION_EdgeLoop_Rule(Project, project);
                NY2CARule.OPTION_Toggle_Key_Rule(Project, project);
                NY2CARule.OPTION_MatrixCombination_Rule(Project, project);
                NY2CARule.OPTION_AlarmLoop_Rule(project);
                NY2CARule.SENTENCE_JumpSentences_Rule(Project, project);
                NY2CARule.SENTENCE_POPSentences_Rule(Project, project);
                NY2CARule.OPTION_PowerOnPlay_Rule(project);

                // OfType skips null values and pins of other types.
                foreach (var pinData in Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2CARule.PIN_PinIOMode_Rule(project, pinData);
                    NY2CARule.PIN_TriggerMode_EL_Rule(project, pinData);
                    NY2CARule.PIN_TriggerMode_UH_Rule(project, pinData);
                    NY2CARule.PIN_TriggerMode_IR_Rule(project, pinData);
                }
            }
        }
    }
}
