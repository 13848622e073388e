using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepVarOpAssignRightShift : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        /// <summary>
        /// Index 0 is the result, index 1 the value being shifted, and index 2 the shift count, as in the "r=a&gt;&gt;b" comment.
        /// </summary>
        public StepVarOpAssignRightShift(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        /// <summary>
        /// This fills impls, which validate and codegen read without a null check.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableRightShiftImplementService service = provider.GetService<IVariableRightShiftImplementService>();

            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new RightShiftExpression() { Lhs = Operands[1], Rhs = Operands[2] }
            });
            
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
                // An empty implementation set produces a SyntaxError rather than a more specific
                // error.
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

            // Only two or more commands get the "r=a|b" comment and begin/end group markers.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}>>{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
