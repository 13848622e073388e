/*
 * Option lookup by OptionItem or ExtOptionItem, each giving an IResult.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html
{
    interface IGetOptionable
    {
        IResult GetOption(OptionItem option);
        IResult GetExtOption(ExtOptionItem option);
    }
}
