/*
 * When the project option is an NY2Option, re-runs the voice-select option rule and then, for pins
 * A and F only, the IO-mode and EL trigger-mode rules.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_LevelSequential_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_LevelSequential_Changed(QToneProject project) : base(project) { }

        public override void Excuse()
        {
            var opt = Project.Option as NY2Option;

            if (opt != null)
            {
                NY2CARule.OPTION_VoiceSelect_Rule(Project, opt);

                foreach (var pin in new[] { PinType.A, PinType.F })
                {
                    // An absent key or a value that is not an NY2Pin gives null, and that pin is
                    // skipped.
                    var iPin = Project.Pins.ContainsKey(pin) ? Project.Pins[pin] as NY2Pin : null;
                    if (iPin != null)
                    {
                        NY2CARule.PIN_PinIOMode_Rule(opt, iPin);
                        NY2CARule.PIN_TriggerMode_EL_Rule(opt, iPin);
                    }
                }
            }
        }
    }
}
