/*
 * Compiles target = op1 % op2 by handing an assignment-of-modulo expression to the modulo
 * implementation service. Validation and code generation are passed on to the operand commands
 * that service returns. The step's source location comes from the operands themselves, and
 * validation also rejects any use inside an interrupt. collectInformation must run first, since it
 * is the only place the command set is filled.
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
    class StepVarOpMod : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        public StepVarOpMod(Operand target, Operand op1, Operand op2)
            : base(TextLocationUtil.Merge(target.Location, op2.Location))
        {
            this.Operands.Add(target);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var svc = provider.GetService<IVariableModuloImplementService>();
            var expr = new AssignExpression
            {
                Lhs = new SingleVariableExpression { Op = Operands[0] },
                Rhs = new ModuloExpression
                {
                    Lhs = Operands[1],
                    Rhs = Operands[2],
                }
            };

            // The commands found here are reused unchanged by validate and codegen.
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
                ec.Add(Location, QCodeErrorId.op_mod_3argument_has_missing);
            }

            // This check does not depend on the command lookup, so an interrupt use with no
            // matching command records both errors.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.invalid_used_command_in_interrupt, "divide command");
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var list = new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider))
                );

            if (list.CodeCount > 1)
            {
                // E.g. operands A, B, C produce the header "A=B%C" ahead of the group markers.
                list.InsertCode(0, new NyasmComment(string.Format("{0}={1}%{2}", Operands[0], Operands[1], Operands[2])));
                list.InsertCode(1, NyasmBeginGroupCode.Instance);
                list.AddCode(NyasmEndGroupCode.Instance);
            }

            return list;
        }
    }
}
