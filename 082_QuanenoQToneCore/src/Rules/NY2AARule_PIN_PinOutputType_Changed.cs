/*
 * Updates steps after a pin's output type changes. OFForigin and OFFactual are looked up from the
 * chip series for the old type (ExValue) and the new type (Value). After the connected-type rule
 * runs again, each main-table step rebuilds the pin's output-signal list. The step's value moves
 * to OFFactual if it held OFForigin or if the list no longer contains it.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_PIN_PinOutputType_Changed : AbstractPinRule<PinOutputType>
    {
        public NY2AARule_PIN_PinOutputType_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            var OFForigin = OptionFactory.GetOutputSignal(this.Project.Chip.ICSeries, ExValue);
            var OFFactual = OptionFactory.GetOutputSignal(this.Project.Chip.ICSeries, Value);
            var option = this.Project.Option as NY2Option;
            var pin = this.Project.Pins.ContainsKey(Pin) ? this.Project.Pins[Pin] as NY2Pin : null;
            if (option != null && pin != null)
            {
                NY2AARule.PIN_ConnectedType_Rule(option, pin);
                foreach (var step in this.Project.Sentences[StepTableType.Main])
                {
                    var targetPin = this.Project.Pins.ContainsKey(Pin) ? (NY2Pin)this.Project.Pins[Pin] : null;
                    if (targetPin != null)
                    {
                        GlobalRule.ModifyOutputSignalList(this.Project.Chip.ICSeries, step, targetPin, option.InternalFeedback.Value == SwitchType.OFF && Pin == PinType.P1);
                    }
                    if (step.OutputSignal[Pin].Value == OFForigin || !step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                    {
                        step.OutputSignal[Pin].Value = OFFactual;
                    }
                    // None is the final fallback, for when even OFFactual is absent from the
                    // rebuilt list.
                    if (!step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                    {
                        step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                    }
                }
            }
        }

    }
}
