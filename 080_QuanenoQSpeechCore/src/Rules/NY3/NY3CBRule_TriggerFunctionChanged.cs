/*
 * A trigger function change re-runs the reset on/off rule, always for PinA3; the new value is not
 * read here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 觸發功能改變
    /// </summary>
    internal class NY3CBRule_TriggerFunctionChanged : AbstractRule<PinTriggerFunciton>
    {
        public NY3CBRule_TriggerFunctionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3CBRule.PIN_ResetOnOffRule(Project, PinType.PinA3);
        }
    }
}
