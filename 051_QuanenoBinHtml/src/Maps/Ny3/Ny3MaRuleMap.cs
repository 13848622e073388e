/*
 * Registers Ny3 display rules against DP keys through Set in three AbstractRuleMap overrides,
 * using renames, hide rules, forced N/A or forced text, and Ny3-specific rule classes. Conditions
 * are built once and reused across keys where several settings depend on the same switch or pin
 * category. Several keys, such as Pin_SinkCurrent, Pin_TriggerMode and the second-level IO2 and
 * Oky1 entries, receive more than one Set call within the same hook.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Ini;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;


namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3MaRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // Relabels the outputs: O3 becomes OUT3, Oky2 becomes OUT4 and Oky1 becomes O5, and
            // the Oky1 row's sink current and output type also get O5.
            Set(DP.Sent_O3, new ChangeOpName("OUT3"));
            Set(DP.Sent_Oky2, new ChangeOpName("OUT4"));
            Set(DP.Sent_Oky1, new ChangeOpName("O5"));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", new OnPinTableType(PinType.Oky1)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", new OnPinTableType(PinType.Oky1)));

            // The second-level Oky1 debounce and trigger entries get the generic labels OKY
            // Debounce and OKY Trigger Mode.
            Set(DP.Oky1Debounce2nd, new ChangeOpName("OKY Debounce"));
            Set(DP.Oky1TriggerMode2nd, new ChangeOpName("OKY Trigger Mode"));

            // Both IO range sentence entries are hidden on user-defined pin rows.
            Set(DP.Sent_IoRange, new HideRule(new OnPinTableType(PinType.UserDefined)));
            Set(DP.Sent_IoRange_2nd, new HideRule(new OnPinTableType(PinType.UserDefined)));

            Set(DP.Misc_MaxSentenceLength, new Ny3DbMaxSentenceRule());
        }

        protected override void InternalItem(IConfig config)
        {
            Set(DP.AntiNoiseDebounce, new Ny3AntiNoiseDebounceRule());
            // The three motor settings share one condition, built from MotorEnable with
            // SwitchType.Disable.
            IRuleCondition condMotor = new OnBinfileSwitch(OptionItem.MotorEnable, SwitchType.Disable);
            Set(DP.MotorOutput, new ForceOptionNa(condMotor));
            Set(DP.MotorSensorInput, new ForceOptionNa(condMotor));
            Set(DP.MotorRecoveringSignal, new ForceOptionNa(condMotor));
        }

        protected override void NonInternalItem(IConfig config)
        {
            // notUseDb holds if UseDebounce is Disable or DebounceEnable is Enable. The toggle key
            // goes N/A under it, while the toggle itself is forced to the description text of
            // SwitchType.Disable only in the DebounceEnable case.
            IRuleCondition notUseDb = new CondOr(new OnBinfileSwitch(OptionItem.UseDebounce, SwitchType.Disable)
                , new OnBinfileSwitch(OptionItem.DebounceEnable, SwitchType.Enable));
            Set(DP.ToggleOnOffKey, new ForceOptionNa(notUseDb));
            Set(DP.ToggleOnOff, new ForceOptionText(SwitchType.Disable.GetDescription()
                , new OnBinfileSwitch(OptionItem.DebounceEnable, SwitchType.Enable)));
            // careRecoverOff matches user-defined and PowerEol rows. On those rows the pin
            // settings are hidden, and output type instead shows the fixed text Busy - Low Active.
            IRuleCondition careRecoverOff = new CondOr(new OnPinTableType(PinType.UserDefined), new OnPinTableType(PinType.PowerEol));
            Set(DP.Pin_TriggerMode,new HideRule(careRecoverOff));
            Set(DP.Pin_Debounce, new HideRule(careRecoverOff));
            Set(DP.Pin_InputMode, new HideRule(careRecoverOff));
            Set(DP.Pin_InputType, new HideRule(careRecoverOff));
            Set(DP.Pin_TriggerFunction, new HideRule(careRecoverOff));
            Set(DP.Pin_Reset, new HideRule(careRecoverOff));
            Set(DP.Pin_SinkCurrent, new HideRule(careRecoverOff));
            Set(DP.Pin_QioOutputType, new HideRule(careRecoverOff));
            Set(DP.Pin_OutputType, new ForceOptionText("Busy - Low Active", careRecoverOff));
            // ScInput depends on a different option, ScOutputType, not on its own switch.
            Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(
                OptionItem.ScOutputType, SwitchType.Disable)));
            // These IO-mode gates reuse keys that already got a HideRule above, so each of these
            // pin keys has two rules set on it.
            Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_QioOutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            // Pin_SinkCurrent gets a third Set here, after its HideRule and its ForceOptionNa.
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());

            // factoryMode, built from FactoryMode with SwitchType.Disable, gates the mode-switch
            // keys and every second-level debounce and trigger entry below.
            IRuleCondition factoryMode = new OnBinfileSwitch(OptionItem.FactoryMode, SwitchType.Disable);
            Set(DP.ModeSwitchAs, new ForceOptionNa(factoryMode));
            Set(DP.ModeSwitchKey, new ForceOptionNa(factoryMode));
            Set(DP.Oky1Debounce2nd, new ForceOptionNa(factoryMode));
            Set(DP.Oky2Debounce2nd, new ForceOptionNa(factoryMode));
            Set(DP.IO1Debounce2nd,  new ForceOptionNa(factoryMode));
            Set(DP.IO2Debounce2nd,  new ForceOptionNa(factoryMode));
            Set(DP.IO3Debounce2nd,  new ForceOptionNa(factoryMode));
            Set(DP.IO4Debounce2nd,  new ForceOptionNa(factoryMode));
            Set(DP.Oky1TriggerMode2nd, new ForceOptionNa(factoryMode));
            Set(DP.Oky2TriggerMode2nd, new ForceOptionNa(factoryMode));
            Set(DP.IO1TriggerMode2nd, new ForceOptionNa(factoryMode));
            Set(DP.IO2TriggerMode2nd, new ForceOptionNa(factoryMode));
            Set(DP.IO3TriggerMode2nd, new ForceOptionNa(factoryMode));
            Set(DP.IO4TriggerMode2nd, new ForceOptionNa(factoryMode));
            Set(DP.PopInturrupt2nd, new ForceOptionNa(factoryMode));
            // OnPinIo names a specific pin type together with an IO mode, unlike OnPinTableIo, so
            // the IO2 and Oky1 entries also get a per-pin Input condition on top of factoryMode.
            Set(DP.IO2Debounce2nd, new ForceOptionNa(new OnPinIo(PinType.Io2, PinIoModeType.Input)));
            Set(DP.IO2TriggerMode2nd, new ForceOptionNa(new OnPinIo(PinType.Io2, PinIoModeType.Input)));
            Set(DP.Oky1Debounce2nd, new ForceOptionNa(new OnPinIo(PinType.Oky1, PinIoModeType.Input)));
            Set(DP.Oky1TriggerMode2nd, new ForceOptionNa(new OnPinIo(PinType.Oky1, PinIoModeType.Input)));
        }
    }
}
