/*
 * Nodes for lists of id = "string" assignments. The list node exposes its StringAssignStringNode
 * children and any bare IdToken children as two separately filtered lists. Each assignment node
 * keeps both sides as strings and also adds them as three synthetic children.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Asm.Parser
{
    internal class StringAssignList : AbstractNode
    {
        public IList<StringAssignStringNode> StringAssigns { get { return Children.OfType<StringAssignStringNode>().ToList(); } }
        public IList<IdToken> Ids { get { return Children.OfType<IdToken>().ToList(); } }
    }

    /// <summary>
    /// id = "string"
    /// </summary>
    internal class StringAssignStringNode : AbstractNode
    {
        public string Left { get; set; }
        public string Right { get; set; }
        public StringAssignStringNode(string left, string right)
        {
            Left = left;
            Right = right;
            // The synthetic children carry NullSrcLoc locations, and the right side is added as an
            // IdToken just like the left side.
            AppendChildren(new IdToken(NullSrcLoc.Instance, left));
            AppendChildren(new ReservedWordToken(NullSrcLoc.Instance, "="));
            AppendChildren(new IdToken(NullSrcLoc.Instance, right));
        }
    }
}
