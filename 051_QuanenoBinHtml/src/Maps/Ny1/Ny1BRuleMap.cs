/*
 * Adds Ny1B rules to the shared Ny1RuleMap rules, split across global, internal and non-internal
 * items. Each override calls its base first and then registers its own rules. The rules are built
 * from pin-table row types, AsicPinIoOnly checks and bin-file switches, combined with CondAnd and
 * CondOr. Under these conditions the rules hide or blank pin and sentence properties, append text
 * to them, or rename them. Sent_IoRange alone receives six separate hide rules, one for each
 * condition.
 */
namespace Quaneno.Bin.Html.Maps.Ny1
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core;
    using Quaneno.Bin.Html.Core.Rules;
    using Quaneno.Bin.Html.Core.RuleCondition;
    using Quaneno.Chips.Asics;
    using RuleCondition = Quaneno.Bin.Html.Core.RuleCondition;

    internal class Ny1BRuleMap : Ny1RuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // The shared Ny1 rules are registered before the Ny1B-specific ones.
            base.GlobalItem(config);

            // Both parts must hold: the row is Input2 and AsicPinIoOnly(2, Output) passes. The
            // seven pin settings below are hidden only for that case.
            var onInput2Output = new RuleCondition.CondAnd(
                new RuleCondition.OnPinTableType(PinType.Input2),
                new RuleCondition.AsicPinIoOnly(2, AsicPortModeType.Output));

            Set(DP.Pin_IoMode, new HideRule(onInput2Output));
            Set(DP.Pin_NullSpace, new HideRule(onInput2Output));
            Set(DP.Pin_TriggerMode, new HideRule(onInput2Output));
            Set(DP.Pin_Debounce, new HideRule(onInput2Output));
            Set(DP.Pin_InputType, new HideRule(onInput2Output));
            Set(DP.Pin_TriggerMode_2nd, new HideRule(onInput2Output));
            Set(DP.Pin_Debounce_2nd, new HideRule(onInput2Output));
            Set(DP.Sent_Oky1, new ChangeOpName("OKY"));
            Set(DP.Sent_Oky1, new HideRule(new RuleCondition.OnPinIo(PinType.Null, PinIoModeType.Input)));
            Set(DP.Sent_O3, new HideRule(new RuleCondition.OnPinIo(PinType.Input3, PinIoModeType.Input)));
            // On output rows the second trigger mode and second debounce show N/A, while input
            // rows keep their values.
            Set(DP.Pin_TriggerMode_2nd, new ForceOptionNa(new RuleCondition.OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_Debounce_2nd, new ForceOptionNa(new RuleCondition.OnPinTableIo(PinIoModeType.Output)));

            RuleCondition.IRuleCondition isInput3 = new RuleCondition.OnPinTableType(PinType.Input3);
            RuleCondition.IRuleCondition condMode = new RuleCondition.OnBinfileSwitch(OptionItem.InputTriggerMode, SwitchType.Off);
            // The text is appended only when the row is Input3 and the bin file's InputTriggerMode
            // switch is Off. The same Input3 row with the switch On gets no suffix.
            Set(DP.Pin_InputType, new AppendText("(Mode-Switch)", new RuleCondition.CondAnd(isInput3, condMode)));

            // Each row type is paired with its own AsicPinIoOnly index: Input1 with 1, Input2 with
            // 2, Output2 with 4, Output3 with 5 and Output4 with 6. anyOutIo matches by row type
            // alone, with no ASIC check.
            var input1Out = new RuleCondition.CondAnd(new RuleCondition.OnPinTableType(PinType.Input1), new RuleCondition.AsicPinIoOnly(1, AsicPortModeType.Output));
            var input2Out = new RuleCondition.CondAnd(new RuleCondition.OnPinTableType(PinType.Input2), new RuleCondition.AsicPinIoOnly(2, AsicPortModeType.Output));
            var anyOutIo = new RuleCondition.CondOr(new RuleCondition.OnPinTableType(PinType.Input3), new RuleCondition.OnPinTableType(PinType.Output2), new RuleCondition.OnPinTableType(PinType.Output3), new RuleCondition.OnPinTableType(PinType.Output4));
            var analogInput3Out = new RuleCondition.CondAnd(new RuleCondition.OnPinTableType(PinType.Output2), new RuleCondition.AsicPinIoOnly(4, AsicPortModeType.Output));
            var o3out = new RuleCondition.CondAnd(new RuleCondition.OnPinTableType(PinType.Output3), new RuleCondition.AsicPinIoOnly(5, AsicPortModeType.Output));
            var o4out = new RuleCondition.CondAnd(new RuleCondition.OnPinTableType(PinType.Output4), new RuleCondition.AsicPinIoOnly(6, AsicPortModeType.Output));

            // Each condition gets its own HideRule on Sent_IoRange instead of one CondOr, so there
            // are six registrations for the same property.
            Set(DP.Sent_IoRange, new HideRule(input1Out));
            Set(DP.Sent_IoRange, new HideRule(input2Out));
            Set(DP.Sent_IoRange, new HideRule(anyOutIo));
            Set(DP.Sent_IoRange, new HideRule(analogInput3Out));
            Set(DP.Sent_IoRange, new HideRule(o3out));
            Set(DP.Sent_IoRange, new HideRule(o4out));

            // These repeat the Input1, Input2 and row-type conditions for the second IO range,
            // built inline. This CondOr takes an explicit IRuleCondition array.
            Set(DP.Sent_IoRange_2nd, new HideRule(new CondAnd(new OnPinTableType(PinType.Input1), new AsicPinIoOnly(1, AsicPortModeType.Output))));
            Set(DP.Sent_IoRange_2nd, new HideRule(new CondAnd(new OnPinTableType(PinType.Input2), new AsicPinIoOnly(2, AsicPortModeType.Output))));
            Set(DP.Sent_IoRange_2nd, new HideRule(new CondOr(new IRuleCondition[] { new OnPinTableType(PinType.Input3), new OnPinTableType(PinType.Output2), new OnPinTableType(PinType.Output3), new OnPinTableType(PinType.Output4), })));

            // change pin name if it actual is O2 and input2 is out
            Set(DP.Pin_OutputCurrent, new ChangePinName("O2",
                new RuleCondition.CondAnd(
                    new RuleCondition.OnPinTableType(PinType.Input2),
                    new RuleCondition.AsicPinIoOnly(2, AsicPortModeType.Output))));
            // This applies the same "O2" rename under the same Input2-plus-ASIC condition as the
            // output-current rule, using a fresh condition instance.
            Set(DP.Pin_ConnectedType, new ChangePinName("O2",
                new RuleCondition.CondAnd(
                    new RuleCondition.OnPinTableType(PinType.Input2),
                    new RuleCondition.AsicPinIoOnly(2, AsicPortModeType.Output))));
            // ToggleOnOff shows N/A while the bin file's TGMode switch is Off.
            Set(DP.ToggleOnOff, new ForceOptionNa(new OnBinfileSwitch(OptionItem.TGMode, SwitchType.Off)));
        }

        /// <summary>
        /// This adds to the base internal rules. CurrentTrimModule is hidden when the check
        /// OnBinfileOptionExists(InternalCurrentTrimCode, true) passes.
        /// </summary>
        protected override void InternalItem(IConfig config)
        {
            base.InternalItem(config);

            Set(DP.CurrentTrimModule, new HideRule(new RuleCondition.OnBinfileOptionExists(OptionItem.InternalCurrentTrimCode, true)));
        }

        /// <summary>
        /// When InputTriggerMode is On, this hides the second debounce and second trigger mode.
        /// GlobalItem keys only the "(Mode-Switch)" text on the Off state, and it also blanks these
        /// two properties on output rows.
        /// </summary>
        protected override void NonInternalItem(IConfig config)
        {
            base.NonInternalItem(config);

            RuleCondition.IRuleCondition on2rd = new OnBinfileSwitch(OptionItem.InputTriggerMode, SwitchType.On);
            Set(DP.Pin_Debounce_2nd, new HideRule(on2rd));
            Set(DP.Pin_TriggerMode_2nd, new HideRule(on2rd));
        }
    }
}
