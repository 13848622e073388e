/*
 * Builds the display-rule table for another chip family. GlobalItem renames fields, forces "-" or
 * "OSC" text on pin fields under text and switch conditions, and hides old MO fields by tool
 * version and document type. The two nested rules each wrap a field and rewrite the text of its
 * result after the wrapped GetOption runs. PullHighRule prefixes a pull-high input mode with the
 * bin file's Pin_Input text. PinOutputCurrentRule shows "-" for output current when the pin's
 * input mode is one of four listed types.
 */
using System;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.RuleCondition;


namespace Quaneno.Bin.Html.Maps.Micron
{
    class Ny5RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));
            this[DP.PWM] = new ChangeOpName("PWM Current");

            Set(DP.Pin_OutputInitial, new ForceOptionText("-", new OnTextEqual(OP.Pin_OutputType, "N/A")));
            Set(DP.Pin_InputMode, new ForceOptionText("-", new OnTextEqual(OP.Pin_InputMode, "N/A")));

            // A pin counts as isInput only when Pin_Use is On, its type text is "Input" and its
            // input mode text is "Floating". Such a pin shows type "OSC" and "-" for both input
            // mode and output current.
            var isInput = new CondAnd(new OnSwitch(OP.Pin_Use, SwitchType.On),
                                      new OnTextEqual(OP.Pin_Type, "Input"),
                                      new OnTextEqual(OP.Pin_InputMode, "Floating"));
            Set(DP.Pin_Type, new ForceOptionText("OSC", isInput));
            Set(DP.Pin_InputMode, new ForceOptionText("-", isInput));

            Set(DP.Pin_OutputCurrent, new ForceOptionText("-", isInput));
            // Pin_OutputCurrent and Pin_InputMode each receive more than one rule in this method.
            Set(DP.Pin_OutputCurrent, new PinOutputCurrentRule());

            Set(DP.Pin_InputMode, new PullHighRule());

            var below16 = new ToolVersionLessThan(1.6);
            var not16 = new CondNot(below16);

            // Under below16, the clock and oscillator fields are renamed rather than hidden.
            Set(DP.SystemClock, new ChangeOpName("Inst. Cycle", below16));
            Set(DP.OscMode, new ChangeOpName("OSC TYPE", below16));
            var cfg = (IConfigImp)config;
            // Unlike the Ny4 map, a Mask build also takes this branch even for
            // InternalConfirmTable. Here the null-condition HideRule goes to the three old MO
            // fields, and every config then gets the not16 HideRule.
            if (cfg.DocType != DocType.InternalConfirmTable || cfg.BuildType == BuildType.Mask)
            {
                Set(DP.MO_Old_Regulator, new HideRule(null));
                Set(DP.MO_Old_Dacc, new HideRule(null));
                Set(DP.MO_Old_Lvr, new HideRule(null));
            }

            
            Set(DP.MO_Old_Regulator, new HideRule(not16));
            Set(DP.MO_Old_Dacc, new HideRule(not16));
            Set(DP.MO_Old_Lvr, new HideRule(not16));

            var notOtp = new CondNot(new TargetOtp(config));
            Set(DP.PI_SupportRollingCode, new HideRule(notOtp));
            Set(DP.PI_AsmToolVersion, new HideRule(new OnTextEqual(OP.PI_AsmToolVersion, "")));
        }

        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
        }

        private class PullHighRule : AbstractRule
        {
            protected override IOptionField Execute(IOptionField orig)
            {
                return new OptionField(orig);
            }

            private class OptionField : OptionFieldAdapter
            {
                public OptionField(IOptionField other) : base(other)
                {
                }

                /// <summary>
                /// Needs the wrapped field to return a Result&lt;PinInputType&gt;, because the cast
                /// throws otherwise; a null result passes through unchanged. For PullHigh, the text
                /// becomes the Pin_Input text, a space, then the original text, so "A" and "B" give
                /// "A B". ChangeTextResult also carries the original result.
                /// </summary>
                public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
                {
                    var res = base.GetOption(target, binfile);
                    if (res == null) return null;
                    if (((Result<PinInputType>)res).Value != PinInputType.PullHigh) return res;
                    var inp = binfile.GetOption(OP.Pin_Input);
                    return new Core.OptionFields.ChangeTextResult(String.Format("{0} {1}", inp.GetText(), res.GetText()), res);
                }
            }
        }

        private class PinOutputCurrentRule : AbstractRule
        {
            protected override IOptionField Execute(IOptionField orig)
            {
                return new OptionField(orig);
            }

            private class OptionField : OptionFieldAdapter
            {
                public OptionField(IOptionField other) : base(other)
                {
                }

                public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
                {
                    var res = base.GetOption(target, binfile);
                    if (res == null) return null;
                    // Reads the input mode from target rather than binfile and compares its
                    // integer value. For Floating, PullLow, LatchHigh or Intr the current is shown
                    // as "-"; any other mode keeps the wrapped result unchanged.
                    switch (target.GetOption(OP.Pin_InputMode).GetValue())
                    {
                        case (int)PinInputType.Floating:
                        case (int)PinInputType.PullLow:
                        case (int)PinInputType.LatchHigh:
                        case (int)PinInputType.Intr:
                            return new Core.OptionFields.ChangeTextResult("-", res);
                    }
                    return res;
                }
            }
        }
    }
}
