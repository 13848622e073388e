/*
 * When the internal feedback key changes, this rule re-applies the UH trigger-mode, reset on/off
 * and sentence-range rules to each NY2Pin, in that order per pin. Nothing runs without an
 * NY2Option.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 內部回輸輸出入設定 設定鍵變更
    /// </summary>
    internal class NY2BARule_InternalFeedback_Key_Changed : AbstractRule<PinType>
    {
        public NY2BARule_InternalFeedback_Key_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;
            
            if (option != null)
            {
                var pins = this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>();

                foreach (var pin in pins)
                {
                    NY2BARule.PIN_TriggerMode_UH_Rule(option, pin);
                    // Of the three calls, only this one also receives the project.
                    NY2BARule.PIN_ResetOnOff_Rule(this.Project, option, pin);
                    NY2BARule.SENTENCE_SentenceRange_Rule(option, pin);
                }
            }
        }
    }
}
