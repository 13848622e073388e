/*
 * A yes-or-no test run against an option target and the bin file.
 */
namespace Quaneno.Bin.Html
{
    interface IRuleCondition
    {
        bool True(IGetOptionable target, IBinFileWrap binfile);
    }
}
