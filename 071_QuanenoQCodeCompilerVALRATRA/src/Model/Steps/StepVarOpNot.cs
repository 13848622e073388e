/*
 * Compiles a NOT step on one operand. IVariableNotImplementService supplies operand commands for a
 * NotExpression over that operand, and validation and code generation are handed to each of them.
 * collectInformation must run first, because it assigns impls.
 */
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
    class StepVarOpNot : AbstractStepVarOp
    {
        /// <summary>
        /// Null before collectInformation runs; empty when no implementation matches.
        /// </summary>
        IEnumerable<IOperandCommand> impls;

        public StepVarOpNot(ITextLocation loc, Operand result)
            : base(loc)
        {
            // Only one operand is stored. It becomes the Op of the NotExpression built in
            // collectInformation.
            this.Operands.Add(result);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableNotImplementService service = provider.GetService<IVariableNotImplementService>();

            impls = service.FindImplements(provider, new NotExpression() { Op = Operands[0] });
            foreach (var impl in impls)
            {
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (!impls.Any())
            {
                // Finding no implementation is reported as SyntaxError, and the loop below then
                // validates nothing.
                ec.Add(this.Location, QCodeErrorId.SyntaxError);
            }

            foreach (var impl in impls)
            {
                impl.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            List<INyasmCode> codes = new List<INyasmCode>(impls.Select(o => o.Codegen(provider)));
            // Several commands are framed by a "!x" comment and group markers. A single command's
            // code is returned directly.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("!{0}", Operands[0])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
