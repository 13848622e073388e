/*
 * Builds the full rule set for this Ny3 variant directly on AbstractRuleMap, with no base calls.
 * GlobalItem fixes the mode-switch related options to constant text, renames the OKY1 output and
 * O1 pin rows to "O3", and plugs in its own max-sentence rule. InternalItem adds only the
 * anti-noise debounce rule. NonInternalItem forces pin-table cells to N/A according to each row's
 * I/O mode.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;
using Quaneno.Util;
using OptionItem = Quaneno.Bin.Core.OptionItem;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3Wa4BitRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // Holds when either side holds. For example, normal mode on with the inverted switch
            // also on still satisfies the first operand, so ToggleOnOffKey shows N/A.
            var onInvertedMode = new CondOr(
                new OnBinfileSwitch(OptionItem.KO12_WA1_NORMAL_MODE, SwitchType.On),
                new OnBinfileSwitch(OptionItem.KO14_WA3_INVERTED_MODE, SwitchType.Off));

            Set(DP.ToggleOnOffKey, new ForceOptionNa(onInvertedMode));
            Set(DP.Sent_Oky1, new ChangeOpName("O3"));

            //mode switch not available
            Set(DP.ModeSwitch, new ForceOptionText("Disable"));
            Set(DP.ModeSwitchKey, new ForceOptionText("N/A"));
            Set(DP.TwoKeyPriority, new ForceOptionText("N/A"));
            Set(DP.PauseResume, new ForceOptionText("Disable"));
            Set(DP.TableRandom, new ForceOptionText("Disable"));

            Set(DP.Misc_MaxSentenceLength, new Ny3CbMaxSentenceRule());
            Set(DP.Pin_OutputType, new ChangePinName("O3", new OnPinTableType(PinType.O1)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O3", new OnPinTableType(PinType.O1)));
        }

        protected override void InternalItem(IConfig config)
        {
            Set(DP.AntiNoiseDebounce, new Ny3AntiNoiseDebounceRule());
        }

        protected override void NonInternalItem(IConfig config)
        {
            Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(OptionItem.KO24_SPACE_COMMAND, SwitchType.On)));

            // Input-side columns are N/A on Output rows and the output-side columns below are N/A
            // on Input rows, so each row shows only the side matching its mode.
            Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));

            Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_QioOutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));

            // Pin_SinkCurrent is registered a second time here, with the Ny3-specific rule, after
            // its Input-row N/A rule.
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());
        }
    }
}
