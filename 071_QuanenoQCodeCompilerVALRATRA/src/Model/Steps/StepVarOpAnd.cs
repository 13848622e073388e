/*
 * Compiles a bitwise AND step, "result = op1 & op2". collectInformation asks
 * IVariableAndImplementService for matching operand commands and lets each collect its own
 * information. validate reports a SyntaxError when none were found, then validates each command,
 * and codegen joins their output. collectInformation must run before the other two, because only
 * it assigns impls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// 按位And运算
    /// </summary>
    class StepVarOpAnd : AbstractStepVarOp
    {
        /// <summary>
        /// Commands found for this step; null until collectInformation has run.
        /// </summary>
        IEnumerable<IOperandCommand> impls;

        public StepVarOpAnd(ITextLocation loc, Operand result, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(result);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableAndImplementService service = provider.GetService<IVariableAndImplementService>();

            // The target goes in as a single-variable expression, and the two sources as the sides
            // of an AndExpression, in constructor order.
            impls = service.FindImplements(provider, new AssignExpression()
            {
                Lhs = new SingleVariableExpression() { Op = Operands[0] },
                Rhs = new AndExpression() { Lhs = Operands[1], Rhs = Operands[2] }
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
                // Unlike the add step, validation goes on after this error, though the loop below
                // then has nothing to visit.
                ec.Add(this.Location, QCodeErrorId.SyntaxError);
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
            
            // With two or more commands, the output gains an "x=a&b" comment and begin/end group
            // markers. One command's code is returned unwrapped.
            if (codes.Count > 1)
            {
                codes.Insert(0, new NyasmComment(string.Format("{0}={1}&{2}", Operands[0], Operands[1], Operands[2])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }
    }
}
