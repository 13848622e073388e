/*
 * Factory helpers that build IRule objects for output rows. Each helper creates a new rule and
 * passes its arguments, including the optional condition, straight to that rule's constructor. A
 * null condition is forwarded as null; what it means is left to the rule class.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny8;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 欄位功能產生器
    /// </summary>
    internal static class Rule
    {
        /// <summary>
        /// bitWidth is forwarded unchanged; BinaryOnly takes the same argument but builds a
        /// different rule class.
        /// </summary>
        public static IRule AppendBinary(int bitWidth, IRuleCondition? condition = null)
        {
            return new AppendBinary(bitWidth, condition);
        }

        /// <summary>
        /// Like AppendBinary, but also names the OptionItem whose value the rule is built with.
        /// </summary>
        public static IRule AppendOtherBinary(OptionItem option, int bitWidth, IRuleCondition? condition = null)
        {
            return new AppendOtherBinary(option, bitWidth, condition);
        }

        public static IRule AppendText(string text, IRuleCondition? condition = null)
        {
            return new AppendText(text, condition);
        }

        public static IRule BinaryOnly(int bitWidth, IRuleCondition? condition = null)
        {
            return new BinaryOnly(bitWidth, condition);
        }

        /// <summary>
        /// The rule class built here is ChangeOpName.
        /// </summary>
        public static IRule ChangeOptionName(string name, IRuleCondition? condition = null)
        {
            return new ChangeOpName(name, condition);
        }

        /// <summary>
        /// ColumnSpan2 and VerticalAlignBottom take no condition argument, unlike the other
        /// helpers.
        /// </summary>
        public static IRule ColumnSpan2()
        {
            return new ColumnSpan2Rule();
        }

        /// <summary>
        /// DisableColumn, ForceNa and ForceText all build ForceOptionText and differ only in its
        /// text: "-", "N/A" or the caller's string.
        /// </summary>
        public static IRule DisableColumn(IRuleCondition? condition = null)
        {
            return new ForceOptionText("-", condition);
        }

        public static IRule ForceNa(IRuleCondition? condition = null)
        {
            return new ForceOptionText("N/A", condition);
        }

        public static IRule ForceShowColumn(IRuleCondition? condition = null)
        {
            return new ForceShowColumnRule(condition);
        }

        public static IRule ForceText(string text, IRuleCondition? condition = null)
        {
            return new ForceOptionText(text, condition);
        }

        public static IRule Hide(IRuleCondition? condition = null)
        {
            return new HideRule(condition);
        }

        public static IRule InsertText(string text, IRuleCondition? condition = null)
        {
            return new InsertText(text, condition);
        }

        public static IRule NotePackageTestRule(IRuleCondition? condition = null)
        {
            return new NotePackageTestRule(condition);
        }

        public static IRule PinNameDot(IRuleCondition? condition = null)
        {
            return new PinNameDotRule(condition);
        }

        public static IRule VerticalAlignBottom()
        {
            return new VerticalAlignBottomRule() ;
        }

        /// <summary>
        /// Takes the OptionItem the combined pin name is built from, plus the optional condition.
        /// </summary>
        public static IRule CombinePinNameFromOption(OptionItem option, IRuleCondition? condition = null)
        {
            return new CombinePinNameFromOptionRule(option, condition);
        }
    }
}
