/*
 * Compiles a "result = op1 & op2" step through implementations found by the variable-and service.
 * collectInformation stores those implementations and passes each one the interrupt context.
 * validate forwards to them, or reports an error when none were found. codegen joins their output
 * and labels it when there is more than one code.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Op = Quaneno.QCode.Compiler.Operand;
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarOpAssignAnd : AbstractStepVarOp
    {

        public StepVarOpAssignAnd(ITextLocation loc, Op result, Op op1, Op op2)
            : base(loc)
        {
            // The result comes first, then the two AND operands; the positions used in the
            // expression and in the comment depend on this order.
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableAndImplementService>();
            // The right side is an AndExpression over operands 1 and 2, assigned to the single
            // variable in operand 0.
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new AndExpression() { Lhs = Operands[1], Rhs = Operands[2] },
            });
            foreach (var impl in impls)
            {
                // The flag must be set before CollectInformation so the implementation knows it
                // runs inside an interrupt.
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // impls must already be set by collectInformation; an empty set is reported as
            // GenInvalidResultType.
            if (impls.Any())
            {
                foreach (var impl in impls)
                {
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(Location, QCodeErrorId.GenInvalidResultType);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            INyasmCodeCollection codes = new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider)));

            // The comment has the form "x=a&b" and appears only when grouping several codes.
            if (codes.CodeCount > 1)
            {
                codes.InsertCode(0, new NyasmComment(string.Format("{0}={1}&{2}", Operands[0], Operands[1], Operands[2])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }
            return codes;
        }
    }
}
