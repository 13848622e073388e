using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// 自增运算
    /// </summary>
    class StepVarOpInc : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        /// <summary>
        /// The single operand is both read and written by the increment.
        /// </summary>
        public StepVarOpInc(ITextLocation loc, Operand op)
            : base(loc)
        {
            this.Operands.Add(op);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableIncreaseImplementService service = provider.GetService<IVariableIncreaseImplementService>();

            // An IncreaseExpression holds just the one operand, unlike the binary steps, which wrap
            // an AssignExpression.
            impls = service.FindImplements(provider, new IncreaseExpression() { Op = Operands[0] });
            foreach (var impl in impls)
            {
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            // Like the decrement, this reports CannotFindImplementStep rather than SyntaxError
            // when nothing matches.
            if (!impls.Any())
            {
                ec.Add(this.Location, QCodeErrorId.CannotFindImplementStep);
            }

            foreach (var impl in impls)
            {
                impl.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            List<INyasmCode> codes = new List<INyasmCode>();
            codes.AddRange(impls.Select(o => o.Codegen(provider)));

            // Two or more commands are grouped under a "x++" comment; a single command is emitted
            // without wrapping.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}++", Operands[0])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Returns false when no implementation implements IUsageRestrictedStep.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
