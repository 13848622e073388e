/*
 * Compiles a "result = op1 << op2" step through implementations found by the left-shift service.
 * Besides collecting those implementations, collectInformation records on IProgramConfig that a
 * left shift is used and, inside an interrupt, which shift width is used. validate and codegen
 * then work with the stored implementations as the other variable steps do.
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
    class StepVarOpLeftShift : AbstractStepVarOp
    {

        public StepVarOpLeftShift(ITextLocation loc, Op result, Op op1, Op op2)
            : base(loc)
        {
            // The result comes first, then the value to shift and the shift amount; XRAM checks
            // and the comment use these positions.
            Operands.Add(result);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableLeftShiftImplementService>();
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new LeftShiftExpression() { Lhs = Operands[1], Rhs = Operands[2] },
            });
            foreach (var impl in impls)
            {
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
            // The config flags are set after the implementations have collected their information.
            var config = provider.GetService<IProgramConfig>();
            if(InInterrupt)
            {
                // If any of the three operands is XRAM, the 8-bit interrupt flag is set; when none
                // is, the 4-bit flag is set.
                if(Operands[0].Type == SymbolType.XRAM ||
                   Operands[1].Type == SymbolType.XRAM ||
                   Operands[2].Type == SymbolType.XRAM)
                {
                    config.hasInterruptShift8bit = true;
                }
                else
                {
                    config.hasInterruptShift4bit = true;
                }
            }
            // hasLShift is set for every left-shift step, inside an interrupt or not; these flags
            // are only ever set to true here.
            config.hasLShift = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // An empty implementation set is reported as GenInvalidResultType.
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
            if (codes.CodeCount > 1)
            {
                // The comment has the form "x=a<<b".
                codes.InsertCode(0, new NyasmComment(string.Format("{0}={1}<<{2}", Operands[0], Operands[1],Operands[2])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }

            return codes;
        }
    }
}
