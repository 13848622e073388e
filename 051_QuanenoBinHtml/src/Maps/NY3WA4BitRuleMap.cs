using OP = Quaneno.Bin.Core.OptionItem;
namespace Quaneno.Bin.Html.Maps
{
    using Quaneno.Bin.Core;
    using ConfigData = Quaneno.Bin.Html.ConfigData;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Rules;
    using Quaneno.Bin.Html.Rules.Ny3;
    using Quaneno.Bin.Html.RuleCondition;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// Rules of NY3
    /// </summary>
    /// <remarks>
    /// Rule of NY3 is same as NY1WA/WM except listed below.
    ///   - Mode switch key is Rule X
    ///   - Two key priority is Rule X
    ///   - Table random is Rule X
    ///   - Mode switch is Rule X
    ///   - Pause/Resume key is Rule X
    ///   - OKY1 (OKY2) Max Sentence Length is Rule X 
    ///   - Pin1 (Pin2, Pin3, Pin4) can be output (sink capability is Rule X)
    /// </remarks>
    internal class NY3WA4BitRuleMap : NY3RuleMapBase
    {
        #region Methods

        /// <see cref="Rules.IRuleMap.GlobalItem"/>
        protected override void GlobalItem(ConfigData config)
        {
            // Base generation rules come first.
            base.GlobalItem(config);

            // Same toggle key N/A rule as the other NY3 maps, but registered globally here and
            // without forcing the toggle text.
            var keySwitchCond = new CondOr(
                When.GlobalOptionEqual(OP.Modeswitch, SwitchType.Enable),
                When.GlobalOptionEqual(OP.DbncType, SwitchType.Disable));
            Set(DP.ToggleOnOffKey, Rule.ForceNa(keySwitchCond));

            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O3"));

            // These items are always fixed to Disable or N/A on this chip, whatever the stored
            // settings are.
            Set(DP.ModeSwitch, new ForceOptionText("Disable"));
            Set(DP.ModeSwitchKey, new ForceOptionText("N/A"));
            Set(DP.TwoKeyPriority, new ForceOptionText("N/A"));
            Set(DP.PauseResume, new ForceOptionText("Disable"));
            Set(DP.TableRandom, new ForceOptionText("Disable"));

            // Both OKY outputs share one sentence length rule here, unlike PD, where each output
            // has its own step table.
            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3CbMaxSentenceRule());
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3CbMaxSentenceRule());
            Set(DP.Pin_OutputType, new ChangePinName("O3", When.PinType(PinType.OKY1)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O3", When.PinType(PinType.OKY1)));
        }

        /// <see cref="Rules.IRuleMap.InternalItem"/>
        protected override void InternalItem(ConfigData config)
        {
            Set(DP.AntiNoiseDebounce, new Ny3AntiNoiseDebounceRule());
        }

        /// <see cref="Rules.IRuleMap.NonInternalItem"/>
        protected override void NonInternalItem(ConfigData config)
        {
            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(OP.ClsType, SwitchType.Enable)));

            // Input-side pin items are N/A in input mode, and output-side items in output mode.
            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_Reset, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_QioOutputType, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            // Registered after the output-mode N/A rule on purpose, so sink current is governed by
            // this rule in modes where the N/A rule would otherwise apply.
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());// sink current laws over riding force na rule in disabled modes
        }

        #endregion
    }
}
