/*
 * Models a decrement of one variable. collectInformation looks up
 * IVariableDecreaseImplementService commands for Operands[0]-- and keeps them in impls, validate
 * checks them, and codegen joins their output. Path restrictions are answered by those same
 * commands, so every phase after collectInformation depends on impls being set.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
    class StepVarOpDec : AbstractStepVarOp, INY4plusStep
    {
        public StepVarOpDec(ITextLocation loc, Operand op)
            : base(loc)
        {
            Operands.Add(op);
        }

        private IEnumerable<IOperandCommand> impls;
        

        public bool SupportsNY4plus
        {
            get {
                // Missing or empty impls gives false, since All would otherwise return true for
                // zero commands.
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
            var service = serviceProvider.GetService<IVariableDecreaseImplementService>();
            impls = service.FindImplements(serviceProvider, new DecreaseExpression(){Op=Operands[0]});
            foreach (var o in impls)
            {
                o.CollectInformation(serviceProvider);
            }
        }
       

        public override void validate(System.IServiceProvider provider)
        {
            var errs = provider.GetService<IErrorCollect>();
            base.validate(provider);
            // With no implementation found, the error is logged and per-command validation is
            // skipped.
            if (!impls.Any())
            {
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
            // Only output of two or more fragments gets the v-- comment and group markers. One
            // fragment is returned unwrapped.
            if (lst.Count > 1)
            {
                lst.Insert(0, new NyasmComment(string.Format("{0}--", Operands[0])));
                lst.Insert(1, NyasmBeginGroupCode.Instance);
                lst.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().
                AddCode(lst);
        }

        public override bool IsForbiddenIn(IQCodePath path,System.IServiceProvider provider)
        {
            // The step is forbidden when any found command that is an IUsageRestrictedStep forbids
            // the path. Commands without that interface are ignored, so an empty set, or one with
            // no such commands, gives false.
            return impls.OfType<IUsageRestrictedStep>().Any(o=>o.IsForbiddenIn(path,provider));
        }
    }
}
