/*
 * Nodes for a list of name assignments. The list node filters its children down to AssignElement
 * items, and each item holds a name and an optional expression that defaults to null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Asm.Parser
{
    internal class AssignElementList : AbstractNode
    {
        public IList<AssignElement> ElementList { get { return Children.OfType<AssignElement>().ToList(); } }

    }

    internal class AssignElement : AbstractNode
    {
        public string Name { get; private set; }
        public IExpression Expression { get; private set; }

        public AssignElement(string name, IExpression expression = null)
        {
            Name = name;
            Expression = expression;
        }
    }
}
