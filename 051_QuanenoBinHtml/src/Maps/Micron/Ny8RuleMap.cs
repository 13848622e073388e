/*
 * Builds the display rules for the Ny8 chip. GlobalItem renames rows and forces text or N/A, with
 * conditions on OTP id pairs, option text, binfile switches and the selected high oscillator.
 * InternalItem is empty. NonInternalItem adds three rules that apply only to the OTP ids V1000 and
 * V1001, each combined with an option or pin value. The private HighOscSelect condition reads
 * MO_HighOsc directly from the binfile.
 */
using System;
using Micron.Cls;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny8;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Maps.Micron
{
    internal class Ny8RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));
            Set(DP.SystemClock, new ChangeOpName("High IRC Frequency"));

            Set(DP.Pin_Type, new ForceOptionText("Inst Clock", new OnTextEqual(OptionItem.Pin_Function, "Inst Clock Output")));

            // cond0 matches the OTP ids V1000 or V1001, and cond1 matches V0000 or V0001.
            // NonInternalItem builds a separate cond0 from the same two ids.
            IRuleCondition cond0 = new CondOr(new TargetOtpId(config, OtpId.OTPID_V1000), new TargetOtpId(config, OtpId.OTPID_V1001));
            IRuleCondition cond1 = new CondOr(new TargetOtpId(config, OtpId.OTPID_V0000), new TargetOtpId(config, OtpId.OTPID_V0001));
            // The text becomes "EX_CKI0" only when the target is V1000 or V1001 and the Timer0
            // source text is exactly "EX_CKI".
            IRuleCondition cond0_1 = new CondAnd(cond0, new OnTextEqual(OptionItem.MO_Timer0Source, "EX_CKI"));

            Set(DP.MO_Timer0Source, new ForceOptionText("EX_CKI0", cond0_1));
            // The startup clock rule receives the negation of cond1, so it covers every OTP id
            // except V0000 and V0001.
            Set(DP.MO_StartupClock, new Ny8PowerOnCpuClockRule(new CondNot(cond1)));

            Set(DP.Pin_AnalogInput, new Ny8APa5AnalogInputRule());

            // xtSelected matches when MO_HighOsc holds Ehxt or Hxt. In that case the system clock
            // row, renamed above, is forced to N/A.
            IRuleCondition highSeleted = new HighOscSelect(OscillatorType.Ehxt);
            IRuleCondition high2Seleted = new HighOscSelect(OscillatorType.Hxt);
            IRuleCondition xtSelected = new CondOr(highSeleted, high2Seleted);
            Set(DP.SystemClock, new ForceOptionNa(xtSelected));

            // When the WDT action switch is Option1, both the WDT event row and the WDT time base
            // row are forced to N/A.
            IRuleCondition wdt = new OnBinfileSwitch(OptionItem.MO_WDTAction, SwitchType.Option1);
            Set(DP.MO_WdtEvent, new ForceOptionNa(wdt));
            Set(DP.MO_WdtTimeBase, new ForceOptionNa(wdt));

            // This is the second rule on MO_Timer0Source, alongside the conditional "EX_CKI0" text
            // above.
            Set(DP.MO_Timer0Source, new Ny8Timer0SourceRule());

            IRuleCondition cond = new CondNot(new TargetOtp(config));
            Set(DP.PI_SupportRollingCode, new HideRule(cond));
            Set(DP.PI_AsmToolVersion, new HideRule(new OnTextEqual(OptionItem.PI_AsmVersion, "")));
        }

        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
            IRuleCondition cond0 = new CondOr(new TargetOtpId(config, OtpId.OTPID_V1000), new TargetOtpId(config, OtpId.OTPID_V1001));
            // On V1000 or V1001, each row has an extra condition. ElxtBackupDisable becomes N/A
            // for a Dual oscillator, large sink shows "Disable" for Normal pins, and
            // EXCKI0-to-inst-clock becomes N/A when Timer0 source is EX_CKI.
            Set(DP.ElxtBackupDisable, new ForceOptionNa(new CondAnd(cond0, new OnBinfileOption<OscillatorType>(OptionItem.MO_Osc, OscillatorType.Dual))));
            Set(DP.Pin_LargeSink, new ForceOptionText("Disable", new CondAnd(cond0, new OnPinTable<SwitchType>(OptionItem.Pin_Type, SwitchType.Normal))));
            Set(DP.MO_Excki0ToInstClock, new ForceOptionNa(new CondAnd(cond0, new OnBinfileOption<Timer0SourceType>(OptionItem.MO_Timer0Source, Timer0SourceType.EX_CKI))));
        }


        /// <summary>
        /// Compares the high-oscillator option in the binfile with one fixed type, ignoring the
        /// target argument. It returns false when the option is absent or is not typed as
        /// OscillatorType. For example, if MO_HighOsc holds Hxt, HighOscSelect(Ehxt) gives false
        /// and HighOscSelect(Hxt) gives true.
        /// </summary>
        private class HighOscSelect : IRuleCondition
        {
            private readonly OscillatorType _oscType;

            public HighOscSelect(OscillatorType oscType)
            {
                _oscType = oscType;
            }

            public bool True(IGetOptionable target, IBinFileWarp binfile)
            {
                IResult result = binfile.GetOption(OptionItem.MO_HighOsc);
                if (result == null) return false;
                ITypeResult<OscillatorType> r = result as ITypeResult<OscillatorType>;
                if (r == null) return false;
                return r.Value == _oscType;
            }
        }
    }
}
