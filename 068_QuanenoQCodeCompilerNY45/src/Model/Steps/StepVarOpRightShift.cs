/*
 * Compiles result = op1 >> op2 through operand commands supplied by the right-shift implementation
 * service, calling collect, validate and codegen in that order. Besides running each command's
 * information pass, collectInformation records in the shared program config which shift support
 * the program needs. It sets a general right-shift flag on every call. Inside an interrupt it also
 * sets either an 8-bit or a 4-bit interrupt shift flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarOpRightShift : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        public StepVarOpRightShift(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            // Index 0 is the destination, and 1 and 2 become the RightShiftExpression's left and
            // right sides; all three are also inspected by the interrupt check.
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var svc = provider.GetService<IVariableRightShiftImplementService>();
            var expr = new AssignExpression
            {
                Lhs = new SingleVariableExpression { Op = Operands[0] },
                Rhs = new RightShiftExpression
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

            var cfg = provider.GetService<IProgramConfig>();
            // The flags are only set to true here and never reset, so one interrupt shift of each
            // kind anywhere in the program keeps that flag on.
            if (InInterrupt)
            {
                // 16bit以上を右シフトすることもあるので判定してみる
                if (
                    Operands[0].Type == SymbolType.OperandHL
                 || Operands[1].Type == SymbolType.OperandHL
                 || Operands[2].Type == SymbolType.OperandHL
                )
                {
                    // E.g. any of the three operands typed HL selects the 8-bit interrupt flag;
                    // when no operand is HL, the 4-bit flag below is set instead.
                    cfg.hasInterruptShift8bit = true;
                }
                else
                {
                    cfg.hasInterruptShift4bit = true;
                }
            }

            // Set whatever the interrupt context or operand types.
            cfg.hasRShift = true;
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
                ec.Add(Location, QCodeErrorId.op_mod_3argument_has_missing);
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var list = new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider))
                );

            if (list.CodeCount > 1)
            {
                // Operands A, B, C give the header "A=B>>C".
                list.InsertCode(0, new NyasmComment(string.Format("{0}={1}>>{2}", Operands[0], Operands[1], Operands[2])));
                list.InsertCode(1, NyasmBeginGroupCode.Instance);
                list.AddCode(NyasmEndGroupCode.Instance);
            }

            return list;
        }
    }
}
