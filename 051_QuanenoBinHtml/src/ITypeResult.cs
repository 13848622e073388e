/*
 * An IResult that also exposes its value as the typed Value.
 */
namespace Quaneno.Bin.Html
{
    interface ITypeResult<T> : IResult
    {
        T Value { get; }
    }
}
