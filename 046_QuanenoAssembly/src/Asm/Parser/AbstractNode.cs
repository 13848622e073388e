/*
 * Base parse-tree node that holds a source location and an ordered child list. The list starts
 * empty in the constructor and grows only through AppendChildren.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm.Parser
{
    internal abstract class AbstractNode: INode
    {
        public ISrcLoc Location { get; set; }
        public IList<IElement> Children { get; private set; }

        protected AbstractNode()
        {
            Children = new List<IElement>();
        }

        public void AppendChildren(IElement element)
        {
            Children.Add(element);
        }
    }
}
