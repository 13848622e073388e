/*
 * Common lookup contract shared by bin files, pins and section items.
 */
using Quaneno.Bin.Core;
namespace Quaneno.Bin.Html.Core
{
    interface IGetOptionable
    {
        IResult GetOption(OptionItem option);
        IResult GetExtOption(ExtOptionItem option);
    }
}
