/*
 * Compiles a decrement of one variable by asking the variable-decrease service for implementations
 * of it. collectInformation stores them and passes each one the interrupt context. validate and
 * codegen forward to the stored implementations, so they rely on collectInformation having run.
 * Whether the step is forbidden on a path is decided by whichever implementations are
 * usage-restricted.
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
    class StepVarOpDec : AbstractStepVarOp , IUsageRestrictedStep
    {
        public StepVarOpDec(ITextLocation loc, Op op)
            : base(loc)
        {
            // A decrement takes exactly one operand, the variable being changed.
            Operands.Add(op);
        }

        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableDecreaseImplementService>();
            // A DecreaseExpression is used directly, with no assignment around it.
            impls = service.FindImplements(provider, new DecreaseExpression()
            {
                Op = Operands[0],
            });
            foreach (var impl in impls)
            {
                // The interrupt flag is set before CollectInformation runs.
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // An empty implementation set is reported as GenInvalidResultType rather than left to
            // fail in codegen.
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
                // The comment has the form "x--".
                codes.InsertCode(0, new NyasmComment(string.Format("{0}--", Operands[0])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }

            return codes;
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Returns false when no implementation is restricted, or when none of the restricted
            // ones forbid this path.
            if (impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider)))
            {
                return true;
            }

            return false;
        }
    }
}
