/*
 * Models an increment of one variable. collectInformation asks IVariableIncreaseImplementService
 * for the commands that realize Operands[0]++ and stores them in impls, which validate, codegen,
 * SupportsNY4plus and IsForbiddenIn all read afterwards. A missing implementation becomes a
 * VAR_OP_IS_UNIMPL error, and several implementations are wrapped as one commented group in the
 * output.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{  class StepVarOpInc : AbstractStepVarOp, INY4plusStep
    {
        public StepVarOpInc(ITextLocation loc, Operand op)
            : base(loc)
        {
            // Clearing first guarantees exactly one operand, whatever the list held before, so
            // Operands[0] is op.
            Operands.Clear();
            Operands.Add(op);
        }
        private IEnumerable<IOperandCommand> impls;

        
        public bool SupportsNY4plus
        {
            get
            {
                // NY4plus support needs at least one command, and every command must be an
                // INY4plusOperandCommand.
                if (impls == null || !impls.Any())
                {
                    return false;
                }
                return impls.All(impl => impl is INY4plusOperandCommand);
            }
        }
        public override void collectInformation(System.IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var service = serviceProvider.GetService<IVariableIncreaseImplementService>();
            // Each command found receives the provider to gather its own data before validate
            // runs.
            impls = service.FindImplements(serviceProvider, new IncreaseExpression(){Op=Operands[0]});
            foreach (var o in impls)
            {
                o.CollectInformation(serviceProvider);
            }
        }

        public override void validate(System.IServiceProvider provider)
        {
            var errs = provider.GetService<IErrorCollect>();
            base.validate(provider);
            if (!impls.Any())
            {
                // The error uses the step's location, and returning here skips validation of
                // individual commands.
                errs.Add(Location, QCodeErrorId.VAR_OP_IS_UNIMPL);
                return;
            }
            foreach (var o in impls)
            {
                o.Validate(errs, provider);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider serviceProvider)
        {
            var lst = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // With two or more fragments, a comment like v++ and begin/end group markers surround
            // them. A single fragment stays unwrapped.
            if (lst.Count > 1)
            {
                lst.Insert(0, new NyasmComment(string.Format("{0}++", Operands[0])));
                lst.Insert(1, NyasmBeginGroupCode.Instance);
                lst.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().
                AddCode(lst);
        }

        public override bool IsForbiddenIn(IQCodePath path, System.IServiceProvider provider)
        {
            // Only commands implementing IUsageRestrictedStep are consulted. One that forbids the
            // path is enough to forbid the whole step.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
