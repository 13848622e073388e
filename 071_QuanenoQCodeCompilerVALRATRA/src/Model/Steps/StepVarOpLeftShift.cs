/*
 * Compiles "result = op1 << op2" by looking up left-shift implementations through
 * IVariableLeftShiftImplementService. Each command found collects information and validates
 * itself, and their generated code is concatenated. collectInformation assigns impls and must be
 * called before validate and codegen.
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
    /// <summary>
    /// Operands are the result and the left and right sides of the shift, in that order.
    /// </summary>
    class StepVarOpLeftShift : AbstractStepVarOp
    {
        IEnumerable<IOperandCommand> impls;

        public StepVarOpLeftShift(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableLeftShiftImplementService service = provider.GetService<IVariableLeftShiftImplementService>();

            // The two sources go into the LeftShiftExpression as Lhs and Rhs, and the target is
            // wrapped as a single-variable expression.
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new LeftShiftExpression() { Lhs = Operands[1], Rhs = Operands[2] }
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
                // A missing implementation is a SyntaxError. The loop below still runs but finds
                // nothing.
                ec.Add(this.Location, QCodeErrorId.SyntaxError);
            }

            foreach (var impl in impls)
            {
                impl.Validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Codegen is called once per command while the list is built from the Select, in the
            // order impls yields them.
            List<INyasmCode> codes = new List<INyasmCode>(impls.Select(o => o.Codegen(provider)));
            // Example: commands c1 and c2 give [comment "x=a<<b", begin, c1, c2, end]. A single
            // command yields just its own code.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}<<{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
