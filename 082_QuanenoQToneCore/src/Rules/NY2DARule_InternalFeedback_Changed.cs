/*
 * Reapplies NY2 rules after the option's internal feedback switch changes. Pin B's output type is
 * rechecked first, then each NY2 pin gets its UH trigger-mode and output-signal rules. Inside that
 * per-pin loop, every main-table step has pin B's output-signal list rebuilt. Its selected value
 * is reset to None when pin B's second output signal is disabled or the value is no longer in the
 * list. Without an NY2Option, or a pin B that is an NY2Pin, nothing runs.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改OPTION的InternalFeedback屬性規則
    /// </summary>
    internal class NY2DARule_InternalFeedback_Changed : AbstractRule<SwitchType>
    {
        public NY2DARule_InternalFeedback_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            var pfr = Project.Pins.ContainsKey(PinType.B) ? Project.Pins[PinType.B] as NY2Pin : null;
            if (option == null || pfr == null)
            {
                return;
            }

            NY2DARule.PIN_OutputType_Rule(option, pfr);
            foreach (var pin in Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
            {
                NY2DARule.PIN_TriggerMode_UH_Rule(option, pin);
                NY2DARule.OutputSignal_Rule(option, pin);

                foreach (var step in Project.Sentences[StepTableType.Main])
                {

                    GlobalRule.ModifyOutputSignalList(Project.Chip.ICSeries, step, pfr, option.InternalFeedback.Value == SwitchType.Off && pfr.PinType == PinType.B);
                    if (!pfr.OutputSignalEnabled2 || !step.OutputSignal[pfr.PinType].List.ContainsKey(step.OutputSignal[pfr.PinType].Value))
                    {
                        step.OutputSignal[pfr.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
        }
    }
}
