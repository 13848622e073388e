/*
 * Configures the inherited parser with one visitor that copies a path_expr value into
 * Info.PathExpression.
 */
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class PathExpressionParser : GDBInfoParser
    {
        public PathExpressionParser()
        {
            Visitors = new List<GdbMiOutputWalker>
            {
                new pathExpressionVisitor(Info)
            };
        }
    }
}
