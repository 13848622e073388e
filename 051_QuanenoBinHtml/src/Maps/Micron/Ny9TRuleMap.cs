/*
 * Builds the display rules for the Ny9T chip. GlobalItem renames and hides rows and installs a
 * custom pin current rule that receives the config. InternalItem maps binfile switch and time
 * values to fixed option text, and hides the factor B column unless some pin carries a typed BT/BW
 * times option. NonInternalItem forces "-" into pin columns for combinations of pin I/O mode, RC
 * connection and the two mask ids K2170 and K2172. HasFactorB computes its answer once and caches
 * it per instance.
 */
using System;
using Micron.Cls;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny9;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.Maps.Micron
{
    internal class Ny9TRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));

            // The second base time is shown as "0.5s" when the stored time type is T500ms.
            Set(DP.MO_BaseTime2, new ForceOptionText("0.5s", new OnBinfileOption<TimeType>(OptionItem.MO_Time_Base2, TimeType.T500ms)));

            Set(DP.PI_SupportRollingCode, new HideRule(null));

            // Pin direction and initial value are hidden per the QUANENO tool-support check with
            // a false flag.
            IRuleCondition cond = new SupportTool(ToolId.QUANENO, false);
            Set(DP.PinNt_Direction, new HideRule(cond));
            Set(DP.PinNt_Initial, new HideRule(cond));

            Set(DP.PinNt_CurrentType, new Ny9TPinCurrentRule(config));
        }

        protected override void InternalItem(IConfig config)
        {
            // The TP no-scan switch maps Option1 to "Floating" and Normal to "Pull-Low".
            Set(DP.MO_TPNoScan, new ForceOptionText("Floating", new OnBinfileOption<SwitchType>(OptionItem.MO_TPNoScan, SwitchType.Option1)));
            Set(DP.MO_TPNoScan, new ForceOptionText("Pull-Low", new OnBinfileOption<SwitchType>(OptionItem.MO_TPNoScan, SwitchType.Normal)));

            // The calibration fix time maps T1ms to "FIX_1ms" and T2ms to "FIX_2ms".
            Set(DP.MO_CalFixTimes, new ForceOptionText("FIX_1ms", new OnBinfileOption<TimeType>(OptionItem.MO_CalibFixTimesSetting, TimeType.T1ms)));
            Set(DP.MO_CalFixTimes, new ForceOptionText("FIX_2ms", new OnBinfileOption<TimeType>(OptionItem.MO_CalibFixTimesSetting, TimeType.T2ms)));

            // The factor B column is hidden when no pin carries a TimesType result for the BT/BW
            // times option.
            Set(DP.Pin_FactorB, new HideRule(new CondNot(new HasFactorB())));
            Set(DP.MO_FrameRate, new Ny9TFrameRateRule());
        }

        protected override void NonInternalItem(IConfig config)
        {
            // These conditions cover Ipt, TP, Opt and Both pins. cond6_7 matches when the target
            // mask id is K2170 or K2172.
            IRuleCondition cond1 = new OnPinTableIo(PinIoModeType.Ipt);
            IRuleCondition cond2 = new OnPinTable<PinIoModeType>(OptionItem.Pin_IoMode, PinIoModeType.TP);
            IRuleCondition cond4 = new OnPinTableIo(PinIoModeType.Opt);
            IRuleCondition cond5 = new OnPinTableIo(PinIoModeType.Both);
            IRuleCondition cond6 = new TargetMaskId(config, MaskRomId.MROMID_K2172);
            IRuleCondition cond7 = new TargetMaskId(config, MaskRomId.MROMID_K2170);
            IRuleCondition cond6_7 = new CondOr(cond7, cond6);

            Set(DP.PinNt_InputType, new ForceOptionText("-", CondOr.Build(cond1, cond4)));
            Set(DP.PinNt_OutputType, new ForceOptionText("-", CondOr.Build(cond1, cond5, cond4)));
            Set(DP.PinNt_Initial, new ForceOptionText("-", CondOr.Build(cond1, cond2, cond5)));

            IRuleCondition cond9 = new OnPinTable<ConnectedType>(OptionItem.Pin_Type, ConnectedType.RC);
            IRuleCondition cond11 = new CondNot(cond9);

            // The current type shows "-" for Ipt pins, Both pins, or RC-connected pins on
            // K2170/K2172 masks. For example, an RC pin on K2172 gets "-", while a non-RC pin with
            // Normal current type gets "Normal" from the next rule.
            Set(DP.PinNt_CurrentType, new ForceOptionText("-", CondOr.Build(cond1, cond5, new CondAnd(cond9, cond6_7))));
            Set(DP.PinNt_CurrentType, new ForceOptionText("Normal", CondAnd.Build(cond11, new OnPinTable<SinkCurrentType>(OptionItem.Pin_CurrentType, SinkCurrentType.Normal))));
            // The current column shows "-" for Ipt, Both, any RC pin regardless of mask, or a
            // Normal current type.
            Set(DP.PinNt_Current, new ForceOptionText("-", CondOr.Build(cond1, cond5, cond9, new OnPinTable<SinkCurrentType>(OptionItem.Pin_CurrentType, SinkCurrentType.Normal))));
        }

        /// <summary>
        /// Reports whether any pin in the binfile has a typed TimesType result for the BT/BW times
        /// option. The scan runs only on the first call. Later calls return the cached answer even
        /// when a different binfile is passed.
        /// </summary>
        private class HasFactorB : IRuleCondition
        {
            bool _evaluated = false;
            bool _hasFactorB = false;

            public bool True(IGetOptionable target, IBinFileWarp binfile)
            {
                if (!_evaluated)
                {
                    // The flag is set before scanning. If Evaluate throws, later calls return
                    // false without scanning again.
                    _evaluated = true;
                    Evaluate(binfile);
                }
                return _hasFactorB;
            }

            private void Evaluate(IBinFileWarp binfile)
            {
                foreach (IPinWarp pin in binfile.GetPins())
                {
                    // Scanning stops at the first pin that matches. An empty pin list leaves the
                    // result false.
                    if (pin.GetOption(OptionItem.MO_BT_BW_Times) is ITypeResult<TimesType>)
                    {
                        _hasFactorB = true;
                        break;
                    }
                }
            }
        }
    }

}
