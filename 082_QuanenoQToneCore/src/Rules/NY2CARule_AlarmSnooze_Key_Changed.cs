/*
 * Runs the same kind of NY2CARule pass as the alarm-snooze switch rule, but without the
 * alarm-snooze-key, jump sentence, POP sentence and power-on-play rules. When the option is an
 * NY2Option, each option rule runs once in the listed order. Then each NY2Pin among the project's
 * pin values gets the four pin rules.
 */
using System.Linq;
using System.Xml.Serialization;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_AlarmSnooze_Key_Changed : QTone.Core.Rules.AbstractRule<PinType>
    {
        public NY2CARule_AlarmSnooze_Key_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // A null result from the cast means some other option type, and the project is left
            // untouched.
            var project = Project.Option as NY2Option;

            if (project != null)
            {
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

                // Pin values that are null or not NY2Pin are skipped.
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
