/*
 * Builds a register-based melody play step. A PlayParamVisitor gathers register pairs and an
 * auto-increment flag, and each pair is turned into an operand.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PlayMRegCommandStepCreator : ICommandStepCreator
    {
        private readonly bool _sMode;

        public PlayMRegCommandStepCreator(bool sMode)
        {
            _sMode = sMode;
        }

        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PlayParamVisitor();
            node.Parameter.Accept(visitor);

            var st = new StepSystemFunctionPlayMR(_sMode);
            // The operands are stored in reverse order: the last register goes to Op1. For
            // registers a, b, c this gives Op1=c, Op2=b, Op3=a.
            var ops = visitor.IdPair.Select(StepCreatorUtil.CreateRegOperand).ToList();
            if (ops.Count == 1)
            {
                st.Op1 = ops[0];
            }
            else if (ops.Count == 2)
            {
                st.Op1 = ops[1];
                st.Op2 = ops[0];
            }
            else if (ops.Count == 3)
            {
                st.Op1 = ops[2];
                st.Op2 = ops[1];
                st.Op3 = ops[0];
            }
            // With zero operands or more than four, no Op field is set.
            if (ops.Count == 4)
            {
                st.Op1 = ops[3];
                st.Op2 = ops[2];
                st.Op3 = ops[1];
                st.Op4 = ops[0];
            }
            // AutoIncrement follows the visitor's Increment flag.
            st.AutoIncrement = visitor.Increment;
            st.PlayStar = -1;
            st.PlayEnd = -1;
            return st;
        }
    }
}
