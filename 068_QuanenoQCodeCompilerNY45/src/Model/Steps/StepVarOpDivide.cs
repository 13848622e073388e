/*
 * Compiles a division step in two shapes. With three operands it is "result = a / b". With four,
 * the first two operands together receive the result of dividing the third by the fourth. The
 * constructor chosen fixes the operand count, and that count later decides the expression sent to
 * the divide service and the comment text. As with the other steps, collectInformation must run
 * before validate and codegen. Forbidden paths are given by overriding ForbiddenPaths.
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
    class StepVarOpDivide : AbstractStepVarOp , IUsageRestrictedStep
    {

        /// <summary>
        /// Four-operand form: op1 and op2 receive the result, op3 is divided by op4.
        /// </summary>
        public StepVarOpDivide(ITextLocation loc, Op op1, Op op2, Op op3, Op op4)
            : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
            Operands.Add(op4);
        }


        /// <summary>
        /// Three-operand form: op1 receives op2 divided by op3.
        /// </summary>
        public StepVarOpDivide(ITextLocation loc, Op op1, Op op2, Op op3)
            : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
        }

        IEnumerable<IOperandCommand> impls;
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var service = provider.GetService<IVariableDivideImplementService>();
            // A count of exactly 4 builds a MultipleVariableExpression over operands 0 and 1; any
            // other count uses the single-variable form with operands 1 and 2 as the division.
            if(Operands.Count == 4)
            {
                impls = service.FindImplements(provider, new AssignExpression()
                {
                    Lhs = new MultipleVariableExpression().Add(Operands[0]).Add(Operands[1]),
                    Rhs = new DivideExpression() { Lhs = Operands[2], Rhs = Operands[3] },
                });
            }
            else
            {
                impls = service.FindImplements(provider, new AssignExpression()
                {
                    Lhs = new SingleVariableExpression() { Op = Operands[0] },
                    Rhs = new DivideExpression() { Lhs = Operands[1], Rhs = Operands[2] },
                });
            }
            foreach (var impl in impls)
            {
                // Each implementation learns the interrupt context before it collects information.
                if (impl is INY45OperandCommand)
                    ((INY45OperandCommand)impl).ParentIsInterrupt = InInterrupt;
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // No implementation for the chosen shape means GenInvalidResultType.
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
                // The three-operand comment reads "q=a/b"; the four-operand one reads "[q,r]=a/b".
                codes.InsertCode(0, new NyasmComment(Operands.Count == 3 ? string.Format("{0}={1}/{2}", Operands[0], Operands[1], Operands[2]) : string.Format("[{0},{1}]={2}/{3}", Operands[0], Operands[1], Operands[2],Operands[3])));
                codes.InsertCode(1, NyasmBeginGroupCode.Instance);
                codes.AddCode(NyasmEndGroupCode.Instance);
            }

            return codes;
        }

        /// <summary>
        /// Builds a new two-element array on each call, listing the Emotion and Converse path
        /// types.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[2]
                {
                    PathType.Emotion,
                    PathType.Converse,
                };
            }
        }
    }
}
