/*
 * Compiles a multiply step in one of two shapes chosen by the constructor: three operands mean op1
 * = op2 * op3, and four mean the pair [op1, op2] receives op3 * op4. collectInformation builds the
 * matching assignment tree, asks the multiply implementation service for operand commands and runs
 * their information pass. It may also flag a program-wide shift setting. validate and codegen then
 * work over the cached commands, and the step also lists paths in which it may not be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarOpPairMultiply : AbstractStepVarOp, IUsageRestrictedStep
    {
        private IEnumerable<IOperandCommand> impls;

        /// <summary>
        /// Four-operand form: indexes 0 and 1 are the destination pair, and 2 and 3 are the
        /// factors.
        /// </summary>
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

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var svc = provider.GetService<IVariableMultiplyImplementService>();
            // Operand count is the only thing that tells the two forms apart; e.g. four operands
            // build a MultipleVariableExpression of Operands[0] then Operands[1], keeping the pair
            // order passed to the constructor.
            if (Operands.Count == 4)
            {
                var expr = new AssignExpression()
                {
                    Lhs = new MultipleVariableExpression().Add(Operands[0]).Add(Operands[1]),
                    Rhs = new MultiplyExpression
                    {
                        Lhs = Operands[2],
                        Rhs = Operands[3],
                    }
                };

                impls = svc.FindImplements(provider, expr);
            }
            else
            {
                var expr = new AssignExpression
                {
                    Lhs = new SingleVariableExpression { Op = Operands[0] },
                    Rhs = new MultiplyExpression
                    {
                        Lhs = Operands[1],
                        Rhs = Operands[2],
                    }
                };

                impls = svc.FindImplements(provider, expr);
            }

            foreach (var i in impls)
            {
                if (i is INY45OperandCommand)
                {
                    ((INY45OperandCommand)i).ParentIsInterrupt = InInterrupt;
                }
                i.CollectInformation(provider);
            }

            var cfg = provider.GetService<IProgramConfig>();
            // Checked after the command lookup and for both forms, since index 0 is either the
            // single destination or the first of the pair; only the HL operand type sets the
            // 16-bit left-shift flag, and nothing here clears it.
            if (
                Operands[0].Type == SymbolType.OperandHL
            )
            {
                cfg.hasLShift16 = true;
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            // 必ず何かしらの実装が見つかるようになっているはず..
            if (impls.Any())
            {
                foreach (var i in impls)
                {
                    i.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(Location, QCodeErrorId.op_mod_3argument_has_missing);
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var list = new NyasmCodeCollection().AddCode(
                impls.Select(o => o.Codegen(provider))
                );

            if (list.CodeCount > 1)
            {
                // E.g. three operands A, B, C give "A=B*C", and four operands A, B, C, D give
                // "[A,B]=C*D".
                list.InsertCode(0, new NyasmComment((Operands.Count == 3) ?
                    string.Format("{0}={1}*{2}", Operands[0], Operands[1], Operands[2])
                  : string.Format("[{0},{1}]={2}*{3}", Operands[0], Operands[1], Operands[2], Operands[3])
                    ));
                list.InsertCode(1, NyasmBeginGroupCode.Instance);
                list.AddCode(NyasmEndGroupCode.Instance);
            }

            return list;
        }

        /// <summary>
        /// Returns a new array on each call that lists the condition and block paths as off-limits
        /// for this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.AsCondition, PathType.AsBlock };
            }
        }
    }
}
