/*
 * Parse node contract: an element that owns an appendable list of child elements.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    using System.Collections.Generic;
    internal interface INode : IElement
    {
        IList<IElement> Children { get; }

        void AppendChildren(IElement element);
    }
}
