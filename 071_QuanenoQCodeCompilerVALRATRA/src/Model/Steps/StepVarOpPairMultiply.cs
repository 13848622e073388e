/*
 * Models a multiplication step: the three-operand form is a = b * c, and the four-operand form is
 * [a, b] = c * d with two result variables. collectInformation builds the matching assignment
 * expression, asks IVariableMultiplyImplementService for implementations, stores them, lets each
 * collect information and then sets program flags. validate and codegen rely on that stored list,
 * so collectInformation must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System.Collections;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepVarOpPairMultiply : AbstractStepVarOp
    {
        /// <summary>
        /// Set only in collectInformation; null before it and empty when nothing matches.
        /// </summary>
        IEnumerable<IOperandCommand> impls;
        public StepVarOpPairMultiply(ITextLocation loc, Operand op1, Operand op2, Operand op3, Operand op4)
            : base(loc)
        {
            this.Operands.Add(op1);
            this.Operands.Add(op2);
            this.Operands.Add(op3);
            this.Operands.Add(op4);
        }

        public StepVarOpPairMultiply(ITextLocation loc, Operand op1, Operand op2, Operand op3)
            : base(loc)
        {
            this.Operands.Add(op1);
            this.Operands.Add(op2);
            this.Operands.Add(op3);
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
            IProgramConfig progConfig = provider.GetService<IProgramConfig>();
            IVariableMultiplyImplementService implService = provider.GetService<IVariableMultiplyImplementService>();
            // Only counts 4 and 3 are handled, and the constructors produce no other count.
            if (Operands.Count == 4)
            {
                MultipleVariableExpression multiVarExp = new MultipleVariableExpression();
                multiVarExp.AddRange(new Operand[] { Operands[0], Operands[1] });
                MultiplyExpression mulExp = new MultiplyExpression() { Lhs = Operands[2], Rhs = Operands[3] };
                impls = implService.FindImplements(provider, new AssignExpression() { Lhs = multiVarExp, Rhs = mulExp });
                foreach (var impl in this.impls)
                {
                    impl.CollectInformation(provider);
                }
            }
            else if (Operands.Count == 3)
            {
                SingleVariableExpression sinVarExp = new SingleVariableExpression() { Op = Operands[0] };
                MultiplyExpression mulExp = new MultiplyExpression() { Lhs = Operands[1], Rhs = Operands[2] };
                impls = implService.FindImplements(provider, new AssignExpression() { Lhs = sinVarExp, Rhs = mulExp });
                foreach (var impl in this.impls)
                {
                    impl.CollectInformation(provider);
                }
            }

            // A MediumVariable first result also turns on LEFT_SHIFT_16, in addition to the
            // VAROP_MULTIPLY flag set for every multiplication.
            if (Operands[0].Type == SymbolType.MediumVariable)
            {
                progConfig.Set(ConfigId.LEFT_SHIFT_16);
            }

            progConfig.Set(ConfigId.VAROP_MULTIPLY);
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            
            base.validate(ec, provider);
            // After the per-operand checks, no matching implementation gives VariableOpNoImplent;
            // otherwise each implementation validates itself.
            if (impls.Any())
            {
                foreach (var impl in this.impls)
                {
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(this.Location, QCodeErrorId.VariableOpNoImplent);
            }
        }
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(System.IServiceProvider provider)
        {
            List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode> codeList = new List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode>(impls.Select(o => o.Codegen(provider)));
            // Several pieces are grouped under a comment built from the operands' text, such as
            // x=y*z or [p,q]=a*b. Example: three pieces become comment, begin, the three pieces,
            // end. A single piece stays ungrouped.
            if (codeList.Count > 1)
            {
                codeList.Insert(0, new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmComment(
                                                                     this.Operands.Count == 3?string.Format("{0}={1}*{2}", Operands[0], Operands[1], Operands[2]):string.Format("[{0},{1}]={2}*{3}",Operands[0],Operands[1],Operands[2],Operands[3])
                                                                ));
                codeList.Insert(1, Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmBeginGroupCode.Instance);
                codeList.Add(Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmEndGroupCode.Instance);
            }
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection().AddCode(codeList);
        }

        /// <summary>
        /// Same six forbidden path kinds as the divide and table-read steps, with a new array on
        /// each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FOR_FALSE, PathType.FOR_TRUE, PathType.IF_FALSE, PathType.IF_TRUE, PathType.FUNCTION, PathType.INTERRUPT };
            }
        }
    }
}
