/*
 * Compiles result = op1 - op2. collectInformation wraps the three operands in an assignment of a
 * subtraction expression, asks the subtraction implementation service for matching operand
 * commands, and runs their own information pass. validate checks each command or reports that none
 * matched, and codegen joins their output. The three calls must come in that order because impls
 * is filled only in the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarOpAssignSub : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        public StepVarOpAssignSub(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            // Index order is fixed: 0 is the destination, and 1 and 2 become the SubExpression's
            // left and right sides below.
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var svc = provider.GetService<IVariableSubImplementService>();
            var expr = new AssignExpression
            {
                Lhs = new SingleVariableExpression { Op = Operands[0] },
                Rhs = new SubExpression
                {
                    Lhs = Operands[1],
                    Rhs = Operands[2],
                }
            };

            impls = svc.FindImplements(provider, expr);
            foreach (var i in impls)
            {
                if (i is INY45OperandCommand)
                {
                    ((INY45OperandCommand)i).ParentIsInterrupt = InInterrupt;
                }
                i.CollectInformation(provider);
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            // 必ず何かしらの実装が見つかるようになっているはず..
            if (impls.Any())
            {
                foreach (var i in impls)
                {
                    i.Validate(ec, provider);
                }
            }
            else
            {
                // An empty result from the service is the only error this step raises itself;
                // otherwise each found command validates on its own.
                ec.Add(Location, QCodeErrorId.op_mod_3argument_has_missing);
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var list = new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider))
                );


            // Operands A, B, C give the header "A=B-C" when grouping is needed.
            if (list.CodeCount > 1)
            {
                list.InsertCode(0, new NyasmComment(string.Format("{0}={1}-{2}", Operands[0], Operands[1], Operands[2])));
                list.InsertCode(1, NyasmBeginGroupCode.Instance);
                list.AddCode(NyasmEndGroupCode.Instance);
            }

            return list;
        }
    }
}
