using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    /// <summary>
    /// Holds when the file carries a config block option at all, whatever its value.
    /// </summary>
    internal class ExistConfigBlock : AbstractRuleCondition
    {
        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return binfile.GetOption(OptionItem.CONFIG_BLOCK) != null;
        }
    }
}
