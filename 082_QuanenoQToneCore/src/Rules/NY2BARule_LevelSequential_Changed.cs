/*
 * When level-sequential mode changes, this rule re-applies the voice-select option rule and the EL
 * trigger-mode rule for pin P0. Both are skipped unless the option is an NY2Option and P0 exists
 * as an NY2Pin.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 電位連續啟動模式 變更事件
    /// </summary>
    internal class NY2BARule_LevelSequential_Changed : AbstractRule<Quaneno.Bin.Core.Options.SwitchType>
    {
        public NY2BARule_LevelSequential_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            var pin = this.Project.Pins.ContainsKey(PinType.P0) ? this.Project.Pins[PinType.P0] as NY2Pin : null;

            if (option != null && pin != null)
            {
                NY2BARule.OPTION_VoiceSelect_Rule(option);
                // Only P0 is passed here; the other pins are not revisited.
                NY2BARule.PIN_TriggerMode_EL_Rule(option, pin);
            }
        }
    }
}
