/*
 * Step nodes for variable assignment and unary operators on variables, reading their parts from
 * Children by type. Neither accepts extensions: AttachExtension reports a parse error at the
 * extension's location.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax.Steps
{
    class VarAssignStep : Node, IStep
    {
        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            ec.Add(extension.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "not support extension");
        }

        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public IEnumerable<IExpression> Expressions
        {
            // Returns every expression child, in child order, rather than only the first.
            get { return Children.OfType<IExpression>(); }
        }
    }

    class VarUnaryOperatorStep : Node, IStep
    {
        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            ec.Add(extension.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "not support extension");
        }

        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public IExpression Expression
        {
            // Only the first expression child is used; none gives null.
            get { return Children.OfType<IExpression>().FirstOrDefault(); }
        }
    }
}
