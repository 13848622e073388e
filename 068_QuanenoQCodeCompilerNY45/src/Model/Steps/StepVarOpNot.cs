/*
 * Compiles the one-operand step that applies a NOT to a variable. collectInformation wraps the
 * single operand in a NotExpression, fetches matching operand commands from the NOT implementation
 * service and runs their information pass. validate and codegen reuse that cached set, so
 * collectInformation must come first.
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
    class StepVarOpNot : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        public StepVarOpNot(ITextLocation loc, Operand result)
            : base(loc)
        {
            // Only index 0 exists; every later access in this class reads Operands[0] alone.
            this.Operands.Add(result);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var svc = provider.GetService<IVariableNotImplementService>();
            // Unlike the binary steps, the expression handed to the service is the NotExpression
            // itself, with no AssignExpression around it.
            var expr = new NotExpression
            {
                Op = Operands[0],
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
                // Operand A gives the header "!A" when several codes must be grouped.
                list.InsertCode(0, new NyasmComment(string.Format("!{0}", Operands[0])));
                list.InsertCode(1, NyasmBeginGroupCode.Instance);
                list.AddCode(NyasmEndGroupCode.Instance);
            }

            return list;
        }
    }
}
