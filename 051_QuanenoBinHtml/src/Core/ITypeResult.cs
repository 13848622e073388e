/*
 * An IResult that also exposes its value with its own type.
 */
namespace Quaneno.Bin.Html.Core
{
    interface ITypeResult<T>:IResult
    {
        T Value { get; }
    }
}
