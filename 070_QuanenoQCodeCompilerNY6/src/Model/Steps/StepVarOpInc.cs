/*
 * Compiles a one-operand increment step through the increase implementation service, in the same
 * way as the decrement step. collectInformation must fill impls before validate, codegen or
 * IsForbiddenIn is used, and any path restriction comes from the matched commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepVarOpInc : AbstractStepVarOp
    {
        public StepVarOpInc(ITextLocation loc, Operand op) : base(loc)
        {
            // Clearing first guarantees the list holds only op, so Operands[0] is this operand
            // whatever the base constructor left in the list.
            Operands.Clear();
            Operands.Add(op);
        }

        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var s = serviceProvider.GetService<IVariableIncreaseImplementService>();
            impls = s.FindImplements(serviceProvider, new IncreaseExpression
                                                          {
                                                              Op = Operands[0]
                                                          });
            foreach (var o in impls)
            {
                o.CollectInformation(serviceProvider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);
            // An empty match produces UNSUPPORTED_OPERATION and skips the per-command validation.
            if (!impls.Any())
            {
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_OPERATION);
                return;
            }
            foreach (var o in impls)
            {
                o.Validate(ec, serviceProvider);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            // With more than one command, an "x++" comment and a group wrap the codes.
            if(codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}++", Operands[0])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }

        /// <summary>
        /// The result is true as soon as one usage-restricted command forbids the path. Otherwise
        /// it is false, including when no command is restricted.
        /// </summary>
        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
