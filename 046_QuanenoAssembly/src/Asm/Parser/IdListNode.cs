/*
 * Parse node whose IdList builds a new list of its IdToken children, in order, on every read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Asm.Parser
{
    internal class IdListNode : AbstractNode
    {
        public IList<IdToken> IdList { get { return Children.OfType<IdToken>().ToList(); } }
    }
}
