/*
 * Declares an internal contract that produces text for a value of any type.
 */
using System.Linq.Expressions;


namespace Quaneno.CALVAVO.Core.Collection
{
    interface ITextTree
    {
        string GetText<T>(T value);
    }
}
