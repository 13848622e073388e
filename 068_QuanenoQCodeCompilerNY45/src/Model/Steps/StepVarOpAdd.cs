/*
 * Compiles a "result = op1 + op2" step by asking the variable-add service for implementations of
 * that expression. The implementations then gather information, validate and generate code in
 * turn. collectInformation must come before validate and codegen, which both read the impls it
 * stores.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Op = Quaneno.QCode.Compiler.Operand;
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarOpAdd : AbstractStepVarOp
    {

        public StepVarOpAdd(ITextLocation loc, Op result, Op op1, Op op2)
            : base(loc)
        {
            // The order is result, then the two addends; collectInformation and the codegen
            // comment both read them by index.
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableAddImplementService>();
            // The service receives an assignment whose right side is an AddExpression over
            // operands 1 and 2.
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new AddExpression() { Lhs = Operands[1], Rhs = Operands[2] },
            });
            foreach (var impl in impls)
            {
                // The interrupt context is passed on before each implementation collects its
                // information.
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // There is no null check here, so validate relies on collectInformation having run; an
            // empty result becomes GenInvalidResultType.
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
            INyasmCodeCollection codes =  new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider)));

            // For example, "x=a+b" is placed first, followed by the group markers around the
            // implementation codes.
            if (codes.CodeCount > 1)
            {
                codes.InsertCode(0, new NyasmComment(string.Format("{0}={1}+{2}", Operands[0],Operands[1], Operands[2])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }
            return codes;
        }

    }
}
