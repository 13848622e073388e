/*
 * Models a division step that hands the work to implementations found by
 * IVariableDivideImplementService. The three-operand form means a = b / c, and the four-operand
 * form means [a, b] = c / d, with both a and b receiving results. collectInformation builds that
 * assignment expression, asks the service for matching implementations, stores them and lets each
 * collect its own information. validate and codegen work only on that stored list, so
 * collectInformation must run before either.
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
    class StepVarOpDivide : AbstractStepVarOp
    {
        /// <summary>
        /// Set only by collectInformation; it is null until then and empty when no implementation
        /// matches.
        /// </summary>
        IEnumerable<IOperandCommand> impls;

        public StepVarOpDivide(ITextLocation loc, Operand op1, Operand op2, Operand op3, Operand op4)
            : base(loc)
        {
            this.Operands.Add(op1);
            this.Operands.Add(op2);
            this.Operands.Add(op3);
            this.Operands.Add(op4);
        }

        public StepVarOpDivide(ITextLocation loc, Operand op1, Operand op2, Operand op3)
            : base(loc)
        {
            this.Operands.Add(op1);
            this.Operands.Add(op2);
            this.Operands.Add(op3);
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
            IVariableDivideImplementService implService = provider.GetService<IVariableDivideImplementService>();
            // The count is 3 or 4, fixed by which constructor built the step.
            if (Operands.Count == 4)
            {
                MultipleVariableExpression multiVarExp = new MultipleVariableExpression();
                multiVarExp.AddRange(new Operand[] { Operands[0], Operands[1] });
                DivideExpression divExp = new DivideExpression() { Lhs = Operands[2], Rhs = Operands[3] };
                impls = implService.FindImplements(provider, new AssignExpression() { Lhs = multiVarExp, Rhs = divExp });
                foreach (var impl in this.impls)
                {
                    impl.CollectInformation(provider);
                }
            }
            else
            {
                SingleVariableExpression sinVarExp = new SingleVariableExpression() { Op = Operands[0] };
                DivideExpression divExp = new DivideExpression() { Lhs = Operands[1], Rhs = Operands[2] };
                impls = implService.FindImplements(provider, new AssignExpression() { Lhs = sinVarExp, Rhs = divExp });
                foreach (var impl in this.impls)
                {
                    impl.CollectInformation(provider);
                }
            }
            IProgramConfig progConfig = provider.GetService<IProgramConfig>();
            // Marks the program as using division, whichever form was used and whatever
            // implementations were found.
            progConfig.Set(ConfigId.VAROP_DIVIDE);
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.validate(ec, provider);
            // After the per-operand checks, an empty implementation list is reported as
            // VariableOpNoImplent.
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
            List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode> codeList = new List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode>();
            codeList.AddRange(impls.Select(o => o.Codegen(provider)));
            // Several code pieces are wrapped in a group, preceded by a comment such as x=y/z or
            // [q,r]=a/b built from the operands' text. Example: two pieces give comment, begin,
            // piece one, piece two, end. One piece is emitted bare, and none gives an empty
            // collection.
            if (codeList.Count > 1)
            {
                codeList.Insert(0, new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmComment(
                                                                     this.Operands.Count == 3 ? string.Format("{0}={1}/{2}", Operands[0], Operands[1], Operands[2]) : string.Format("[{0},{1}]={2}/{3}", Operands[0], Operands[1], Operands[2], Operands[3])
                                                                ));
                codeList.Insert(1, Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmBeginGroupCode.Instance);
                codeList.Add(Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmEndGroupCode.Instance);
            }
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection().AddCode(codeList);
        }

        /// <summary>
        /// Lists the same six forbidden path kinds as the table-read step.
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
