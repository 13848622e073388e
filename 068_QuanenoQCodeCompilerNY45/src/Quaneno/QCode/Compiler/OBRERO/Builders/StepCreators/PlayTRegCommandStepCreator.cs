/*
 * Builds a register-based tone play step. Register pairs collected by a PlayParamVisitor become
 * operands, and the increment flag is carried over.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PlayTRegCommandStepCreator : ICommandStepCreator
    {
        private readonly bool _sMode;

        public PlayTRegCommandStepCreator(bool sMode)
        {
            _sMode = sMode;
        }

        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PlayParamVisitor();
            node.Parameter.Accept(visitor);

            var st = new StepSystemFunctionPlayTR(_sMode);
            // Unlike the melody form, operands keep source order: registers a, b, c give Op1=a,
            // Op2=b, Op3=c.
            var ops = visitor.IdPair.Select(StepCreatorUtil.CreateRegOperand).ToList();
            if (ops.Count >= 1)
            {
                st.Op1 = ops[0];
            }
            if (ops.Count >= 2)
            {
                st.Op2 = ops[1];
            }
            if (ops.Count >= 3)
            {
                st.Op3 = ops[2];
            }
            // Any operand past the fourth is ignored, and unset Op fields keep their defaults.
            if (ops.Count >= 4)
            {
                st.Op4 = ops[3];
            }
            st.AutoIncrement = visitor.Increment;
            st.PlayStar = -1;
            st.PlayEnd = -1;
            return st;
        }
    }
}
