/*
 * A yes/no test on a pin or item together with its bin file.
 */
namespace Quaneno.Bin.Html.Core.RuleCondition
{
    interface IRuleCondition
    {
        bool True(IGetOptionable target, IBinFileWarp binfile);
    }
}
