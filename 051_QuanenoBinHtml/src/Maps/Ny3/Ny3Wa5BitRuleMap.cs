/*
 * Builds this Ny3 variant's rules directly on AbstractRuleMap. GlobalItem relabels the OKY1 output
 * and its second-column trigger and debounce options, renames O1 pin rows to "O3" and uses its own
 * max-sentence rule; InternalItem adds only the anti-noise debounce rule. NonInternalItem holds
 * most of the logic. Motor, toggle and space-command options become N/A or fixed text by binfile
 * switches, and pin-table cells become N/A by each row's I/O mode. Second-column settings become
 * N/A both under the single-switch condition and per pin when that pin is an output.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Util;
using OptionItem = Quaneno.Bin.Core.OptionItem;


namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3Wa5BitRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.Sent_Oky1, new ChangeOpName("O3"));
            Set(DP.Oky1TriggerMode2nd, new ChangeOpName("OKY Trigger Mode"));
            Set(DP.Oky1Debounce2nd, new ChangeOpName("OKY Debounce"));
            Set(DP.Pin_OutputType, new ChangePinName("O3", new OnPinTableType(PinType.O1)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O3", new OnPinTableType(PinType.O1)));
            Set(DP.Misc_MaxSentenceLength, new Ny3DbMaxSentenceRule());
        }

        protected override void InternalItem(IConfig config)
        {
            Set(DP.AntiNoiseDebounce, new Ny3AntiNoiseDebounceRule());
        }

        protected override void NonInternalItem(IConfig config)
        {
            // All three motor options share one condition object, so they turn N/A together when
            // the KO25 motor-mode condition holds.
            var onMotorMode = new OnBinfileSwitch(OptionItem.KO25_MOTOR_MODE, SwitchType.On);
            Set(DP.MotorOutput, new ForceOptionNa(onMotorMode));
            Set(DP.MotorSensorInput, new ForceOptionNa(onMotorMode));
            Set(DP.MotorRecoveringSignal, new ForceOptionNa(onMotorMode));

            // Either normal mode on or the inverted-mode switch off makes ToggleOnOffKey N/A. For
            // example, both switches off still satisfies the second operand.
            var onInvertedMode = new CondOr(
                new OnBinfileSwitch(OptionItem.KO12_WA1_NORMAL_MODE, SwitchType.On),
                new OnBinfileSwitch(OptionItem.KO14_WA3_INVERTED_MODE, SwitchType.Off));

            Set(DP.ToggleOnOffKey, new ForceOptionNa(onInvertedMode));
            // ToggleOnOff is fixed to the description text of SwitchType.On whenever the
            // inverted-mode condition alone holds, whatever the normal-mode switch says.
            Set(DP.ToggleOnOff, new ForceOptionText(SwitchType.On.GetDescription(), new OnBinfileSwitch(OptionItem.KO14_WA3_INVERTED_MODE, SwitchType.Off)));
            Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(OptionItem.KO24_SPACE_COMMAND, SwitchType.On)));

            // pin
            Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));

            Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_QioOutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));

            // Second registration for Pin_SinkCurrent, added after its Input-row N/A rule.
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());

            //// mode switch
            var isNoModeSwitch = new OnBinfileSwitch(OptionItem.KO7_WA2_SINGLE_SWITCH, SwitchType.On);
            // One single-switch condition drives each option below, so with the KO7 condition met
            // the whole second column reads N/A.
            Set(DP.ModeSwitchAs, new ForceOptionNa(isNoModeSwitch));
            Set(DP.ModeSwitchKey, new ForceOptionNa(isNoModeSwitch));
            Set(DP.Oky1Debounce2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.Oky2Debounce2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.IO1Debounce2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.IO2Debounce2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.Oky1TriggerMode2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.Oky2TriggerMode2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.IO1TriggerMode2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.IO2TriggerMode2nd, new ForceOptionNa(isNoModeSwitch));
            Set(DP.PopInturrupt2nd, new ForceOptionNa(isNoModeSwitch));

            // 2nd column
            var isNotInput = new OnPinIo(PinType.O1, PinIoModeType.Output); // O*-Out
            var isNotInput1 = new OnPinIo(PinType.Q1, PinIoModeType.Output); // IO1-Input
            var isNotInput2 = new OnPinIo(PinType.Q2, PinIoModeType.Output); // IO2-Input
            // These cells also get per-pin rules on top of the single-switch ones. The OKY1 cells
            // follow the O1 pin's I/O mode, the IO1 cells follow Q1 and the IO2 cells follow Q2,
            // each turning N/A when that pin is Output.
            Set(DP.Oky1Debounce2nd, new ForceOptionNa(isNotInput));
            Set(DP.Oky1TriggerMode2nd, new ForceOptionNa(isNotInput));
            Set(DP.IO1Debounce2nd, new ForceOptionNa(isNotInput1));
            Set(DP.IO1TriggerMode2nd, new ForceOptionNa(isNotInput1));
            Set(DP.IO2Debounce2nd, new ForceOptionNa(isNotInput2));
            Set(DP.IO2TriggerMode2nd, new ForceOptionNa(isNotInput2));
        }
    }
}
