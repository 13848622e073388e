/*
 * Contract for turning a value of any type into text.
 */
namespace Quaneno.BelnoRen.Core.Collection
{
    internal interface ITextTree
    {
        /// <summary>
        /// T is unconstrained, so implementers may receive value types, reference types or null.
        /// </summary>
        string GetText<T>(T value);
    }
}
