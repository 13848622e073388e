/*
 * Node for a parse error; visitors receive AcceptError, so the base walker skips its children.
 */
using System;

namespace Quaneno.QCode.Syntax
{
    public class ErrorNode : Node
    {
        public String ErrorMessage { get; internal set; }

        public override void Accept(IVisitor visitor)
        {
            visitor.AcceptError(this);
        }
    }
}
