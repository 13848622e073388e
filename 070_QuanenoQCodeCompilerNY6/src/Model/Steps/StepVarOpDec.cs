/*
 * Compiles a one-operand decrement step by asking the decrease implementation service for commands
 * that handle the operand, then running each compiler phase on them. collectInformation fills
 * impls, and validate, codegen and IsForbiddenIn all depend on it. Path restrictions come from the
 * matched commands themselves.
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
    class StepVarOpDec : AbstractStepVarOp
    {
        /// <summary>
        /// The decremented variable sits at Operands[0].
        /// </summary>
        public StepVarOpDec(ITextLocation loc, Operand op) : base(loc)
        {
            Operands.Add(op);
        }

        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var s = serviceProvider.GetService<IVariableDecreaseImplementService>();
            impls = s.FindImplements(serviceProvider, new DecreaseExpression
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
            // No matching command is reported as UNSUPPORTED_OPERATION.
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
            // Several commands are grouped under an "x--" comment. One or none are emitted without
            // wrapping.
            if(codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}--", Operands[0])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }

        /// <summary>
        /// The step is forbidden in a path if any matched command that implements
        /// IUsageRestrictedStep says so. Commands without that interface add no restriction, and
        /// with none at all the result is false.
        /// </summary>
        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
