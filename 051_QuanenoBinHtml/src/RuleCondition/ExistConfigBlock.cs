using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    /// <summary>
    /// Holds when the file carries a config block. The bin file readers turn a config block into
    /// options, the package test mode among them, so that option is there exactly when the block is.
    /// </summary>
    internal class ExistConfigBlock : AbstractRuleCondition
    {
        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            return binfile.GetOption(OptionItem.PackageTestMode) != null;
        }
    }
}
