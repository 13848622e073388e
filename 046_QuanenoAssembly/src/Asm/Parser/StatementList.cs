/*
 * Parse node for statements; StmtList filters its children to IStatement on every read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Asm.Parser
{
    internal class StatementList : AbstractNode
    {
        public IList<IStatement> StmtList { get { return Children.OfType<IStatement>().ToList(); } }
    }
}
