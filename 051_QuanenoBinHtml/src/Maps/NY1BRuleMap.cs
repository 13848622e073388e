/*
 * Extends the NY1 rule map with further display rules. Each override first runs the parent's
 * version, then adds rules that hide items, force them to N/A, rename them or append text. These
 * depend on pin type, pin I/O mode, ASIC pin use and global options. CondAnd needs every part
 * true, and CondOr needs any part true.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Maps
{
    class NY1BRuleMap : NY1RuleMap
    {
        protected override void GlobalItem(ConfigData config)
        {
            // The NY1 rules are registered before the ones below, so an item can carry rules from
            // both levels; for example, ToggleOnOff gets an N/A rule here and in the parent.
            base.GlobalItem(config);

            //特化項目。
            IRuleCondition condIsMsBoot = new CondAnd(new IRuleCondition[] {
                When.PinType(PinType.BootAndInputSwitch),
                When.AsicPinIoOnly(2, AsicPortModeType.SwitchControl) });

            // All seven pin settings share one test: the pin is BootAndInputSwitch and pin 2 is
            // used only as switch control. If either part fails, they stay visible.
            Set(DP.Pin_IoMode, Rule.Hide(condIsMsBoot));
            Set(DP.Pin_NullSpace, Rule.Hide(condIsMsBoot));
            Set(DP.Pin_TriggerMode, Rule.Hide(condIsMsBoot));
            Set(DP.Pin_Debounce, Rule.Hide(condIsMsBoot));
            Set(DP.Pin_InputType, Rule.Hide(condIsMsBoot));
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(condIsMsBoot));
            Set(DP.Pin_Debounce_2nd, Rule.Hide(condIsMsBoot));

            // Sent_Oky1 gets two rules: an unconditional rename to OKY, and hiding when the
            // BootOnly pin's I/O mode is Switch.
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("OKY", null));
            Set(DP.Sent_Oky1, Rule.Hide(When.PinOptionEqual(PinType.BootOnly, SP.Pin_IoMode, PinIoModeType.Switch)));

            // Unlike the Oky1 rule, this checks the IoConstant pin's mode, not the BootOnly pin's.
            Set(DP.Sent_O3, Rule.Hide(When.PinOptionEqual(PinType.IoConstant, SP.Pin_IoMode, PinIoModeType.Switch)));

            // The parent already forces the first trigger and debounce settings to N/A under the
            // same Io test; these cover the second ones.
            Set(DP.Pin_TriggerMode_2nd, Rule.ForceNa(When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io)));
            Set(DP.Pin_Debounce_2nd, Rule.ForceNa(When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io)));

            //modeSwitchのBootAndIoがSwitch固定であったものを変更。
            IRuleCondition condMs = When.PinType(PinType.IoConstant);
            IRuleCondition condIsSwitch = When.GlobalOptionEqual(SP.SwitchType, SwitchType.On);
            // The suffix needs both an IoConstant pin and the global switch type On; with the
            // switch type Off, nothing is appended.
            Set(DP.Pin_InputType, Rule.AppendText("(Mode-Switch)", new CondAnd(new IRuleCondition[] { condMs, condIsSwitch })));

            //終了の記述は、全入力で実施しない。
            Set(DP.Sent_IoRange, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.BootAndIo), When.AsicPinIoOnly(1, AsicPortModeType.SwitchControl) })));
            Set(DP.Sent_IoRange, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.BootAndInputSwitch), When.AsicPinIoOnly(2, AsicPortModeType.SwitchControl) })));
            // Any of these four pin types hides the range sentence on its own, with no ASIC pin
            // check.
            Set(DP.Sent_IoRange, Rule.Hide(new CondOr(new IRuleCondition[] { When.PinType(PinType.IoConstant), When.PinType(PinType.IoSwitch), When.PinType(PinType.IoResistance), When.PinType(PinType.IoResistanceConstant) })));

            Set(DP.Sent_IoRange, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.IoSwitch), When.AsicPinIoOnly(4, AsicPortModeType.SwitchControl) })));
            Set(DP.Sent_IoRange, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.IoResistance), When.AsicPinIoOnly(5, AsicPortModeType.SwitchControl) })));
            Set(DP.Sent_IoRange, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.IoResistanceConstant), When.AsicPinIoOnly(6, AsicPortModeType.SwitchControl) })));

            // The second range sentence gets the first three hiding rules but not the ones for
            // pins 4 to 6.
            Set(DP.Sent_IoRange_2nd, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.BootAndIo), When.AsicPinIoOnly(1, AsicPortModeType.SwitchControl) })));
            Set(DP.Sent_IoRange_2nd, Rule.Hide(new CondAnd(new IRuleCondition[] { When.PinType(PinType.BootAndInputSwitch), When.AsicPinIoOnly(2, AsicPortModeType.SwitchControl) })));
            Set(DP.Sent_IoRange_2nd, Rule.Hide(new CondOr(new IRuleCondition[] { When.PinType(PinType.IoConstant), When.PinType(PinType.IoSwitch), When.PinType(PinType.IoResistance), When.PinType(PinType.IoResistanceConstant) })));


            // Same test as condIsMsBoot, rebuilt inline; both pin items are renamed O2 under it.
            Set(DP.Pin_OutputCurrent, new ChangePinName("O2", new CondAnd(new IRuleCondition[] { When.PinType(PinType.BootAndInputSwitch), When.AsicPinIoOnly(2, AsicPortModeType.SwitchControl) })));
            Set(DP.Pin_ConnectType, new ChangePinName("O2", new CondAnd(new IRuleCondition[] { When.PinType(PinType.BootAndInputSwitch), When.AsicPinIoOnly(2, AsicPortModeType.SwitchControl) })));


            Set(DP.ToggleOnOff, Rule.ForceNa(When.GlobalOptionEqual(SP.CutMode, SwitchType.On)));
        }

        protected override void InternalItem(ConfigData config)
        {
            base.InternalItem(config);

            // Hidden whenever the legacy trim module option exists, whatever its value, on top of
            // the parent's (EV used) suffix.
            Set(DP.CurrentTrimModule, Rule.Hide(When.GlobalOptionExists(SP.CurrentTrimModuleLegacy)));
        }

        protected override void NonInternalItem(ConfigData config)
        {
            base.NonInternalItem(config);

            //特化項目。
            IRuleCondition condNotSw = When.GlobalOptionEqual(SP.SwitchType, SwitchType.Off);

            // Global switch type Off hides both second-stage settings rather than marking them
            // N/A.
            Set(DP.Pin_Debounce_2nd, Rule.Hide(condNotSw)); // NotViewTrans->Hide
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(condNotSw)); //NotViewTrans->Hide
        }
    
    }
}
