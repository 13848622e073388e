/*
 * Registers display rules for one Micron chip map. GlobalItem renames, rewrites and hides option
 * items through Set, while the internal and non-internal hooks add nothing. LvrRule wraps the LVR
 * field so that its result combines two option items read straight from the file.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;

namespace Quaneno.Bin.Html.Maps.Micron
{
    class Ny9URuleMap : AbstractRuleMap
    {
        #region override methods
        protected override void GlobalItem(IConfig config)
        {
            //Asm Version
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));

            var rule = new LvrRule();
            Set(DP.LVR, rule);
            Set(DP.LVR, new ChangeOpName("Low-Voltage-Reset"));

            // Each pin entry pairs a replacement text with a condition on the text of a numbered
            // option item.
            Set(DP.Pin_OutputInitial, new ForceOptionText("-", new OnTextEqual((OptionItem)69, "N/A")));
            Set(DP.Pin_InputMode, new ForceOptionText("-", new OnTextEqual((OptionItem)50, "N/A")));
            Set(DP.Pin_Tscan, new ForceOptionText("-", new OnTextEqual((OptionItem)100, "N/A")));
            Set(DP.Pin_OutputCurrent, new ForceOptionText("Large Sink", new OnTextEqual((OptionItem)58, "Large")));

            //cond 2
            IRuleCondition cond2 = new CondNot(new TargetOtp(config));
            // Rolling-code support is hidden under the negation of the TargetOtp condition built
            // from the config.
            Set(DP.PI_SupportRollingCode, new HideRule(cond2));

            Set(DP.PI_AsmToolVersion, new HideRule(new OnTextEqual((OptionItem)195, "")));
        }

        /// <summary>
        /// Neither this hook nor NonInternalItem adds any rules for this map.
        /// </summary>
        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
        }
        #endregion

        #region Rule Class
        private class LvrRule : AbstractRule
        {
            protected override IOptionField Execute(IOptionField orig)
            {
                // Replaces the field with a wrapper built on the original one.
                return new Field(orig);
            }

            class Field : OptionFieldAdapter
            {
                public Field(IOptionField other) : base(other)
                {
                }

                /// <summary>
                /// Reads option items 99 and 20 directly from the file and ignores target. Without
                /// item 99 it returns null, which makes OptionTableUtil.Fill skip the row. Without
                /// item 20 it returns item 99's result unchanged. Otherwise texts X and Y become
                /// "X/ Y" in a MultiResult that holds both results.
                /// </summary>
                public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
                {
                    var result1 = binfile.GetOption((OptionItem)99);
                    if (result1 == null)
                    {
                        return null;
                    }

                    var result2 = binfile.GetOption((OptionItem)20);
                    if (result2 == null)
                    {
                        return result1;
                    }

                    string str = string.Format("{0}/ {1}", result1.GetText(), result2.GetText());
                    return new MultiResult(str, new [] {result1, result2});

                }
            }
        }
        #endregion
    }
}
