/*
 * Compiles an increment of one variable by asking the variable-increase service for
 * implementations of it. collectInformation stores the implementations and passes on the interrupt
 * context. validate, codegen and IsForbiddenIn then work only through the stored implementations,
 * so collectInformation must run before any of them.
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
    class StepVarOpInc : AbstractStepVarOp , IUsageRestrictedStep
    {

        public StepVarOpInc(ITextLocation loc, Op op)
            : base(loc)
        {
            // Clearing first guarantees exactly one operand, whatever the base constructor left in
            // Operands.
            Operands.Clear();
            Operands.Add(op);
        }

        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableIncreaseImplementService>();
            // An IncreaseExpression over the single operand is used, with no assignment.
            impls = service.FindImplements(provider, new IncreaseExpression()
            {
                Op = Operands[0],
            });
            foreach (var impl in impls)
            {
                // The flag is set before CollectInformation so implementations inside an interrupt
                // can adjust.
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // If the service found no implementation, GenInvalidResultType is reported at the
            // step's location.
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
                // The comment has the form "x++" and is added only when more than one code is
                // produced.
                codes.InsertCode(0, new NyasmComment(string.Format("{0}++", Operands[0])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }

            return codes;
        }


        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // True only when some usage-restricted implementation forbids this path.
            if (impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider)))
            {
                return true;
            }

            return false;
        }
    }
}
