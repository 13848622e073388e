/*
 * Runs a pass of NY2CARule checks when the project option is an NY2Option. The mode-switch,
 * motor-recover, matrix-combination and level-sequential option rules run once each. Then, for
 * every NY2Pin among the pin values, the IO-mode rule and both sentence-range rules run.
 */
using System.Linq;
using System.Xml.Serialization;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_VoiceSelect_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_VoiceSelect_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Any other option type casts to null, and no rule runs.
            var project = Project.Option as NY2Option;

            if (project != null)
            {
                NY2CARule.OPTION_ModeSwitch_Rule(Project, project);
                NY2CARule.OPTION_ModeSwitch_Key_Rule(Project, project);
                NY2CARule.OPTION_MotorRecover_Rule(Project, project);
                NY2CARule.OPTION_MotorRecover_OutputPin_Rule(project);
                NY2CARule.OPTION_MotorRecover_InputPin_Rule(Project, project);
                NY2CARule.OPTION_MatrixCombination_Rule(Project, project);
                NY2CARule.OPTION_LevelSequential_Rule(project);

                // Per-pin rules run in pin order, and each pin gets all three before the next.
                foreach (var pinData in Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2CARule.PIN_PinIOMode_Rule(project, pinData);
                    NY2CARule.SENTENCE_SentenceRange_Rule(project, pinData);
                    NY2CARule.SENTENCE_Matrix_SentenceRange_Rule(project, pinData);
                }
            }
        }
    }
}
