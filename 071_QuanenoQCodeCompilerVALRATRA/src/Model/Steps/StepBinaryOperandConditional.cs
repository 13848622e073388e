/*
 * Models a condition step that compares two operands with one of six comparison kinds.
 * collectInformation resolves both operands, wraps them in the matching comparison expression and
 * asks the jump-implementation service for the commands that implement it. Before each command
 * gathers its own information, it receives this step's FBG and true-path label. validate and
 * codegen then work on those commands, and codegen appends the false path inherited from the base
 * class. collectInformation must run first, because it is the only place the implementation list
 * is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepBinaryOperandConditional : StepConditionalBase
    {
        /// <summary>
        /// Assigned only in collectInformation, from FindImplements. It stays null until then, and
        /// also when OpType matches none of the six cases.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;
        private ConditionalOpType opType;

        public StepBinaryOperandConditional()
        {
            this.Type = StepType.CONDITION;
        }

        public Operand Op1 { get; set; }
        public Operand Op2 { get; set; }

        public ConditionalOpType OpType {
            get {
                return opType;
            }
            set
            {
                opType = value;
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection coll = new NyasmCodeCollection();
            // Implementation code is emitted in the order the service returned it, and the
            // false-path code is appended after it in the same collection.
            foreach (var cmd in impls.Select(o=>o.Codegen(provider))) {
                coll.AddCode(cmd);
            }
            this.codegenFalsePath(coll, provider);
            return coll;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            IOperandService oservice = provider.GetService<IOperandService>();
            oservice.findOperand(Op1);
            oservice.findOperand(Op2);

            // search implements
            IConditionalJumpImplementService cjis = provider.GetService<IConditionalJumpImplementService>();
            IExpression expr = null;

            // Each of the six comparison kinds wraps both operands in its matching expression. Any
            // other OpType leaves expr null, so no implementations are looked up and validate
            // later reports NO_FOUND_OPERAND_CONDITION_IMPLEMENT.
            switch (opType)
            {
                case ConditionalOpType.EQUAL:
                    expr = new BinaryEqualExpression() { Op1 = Op1, Op2 = Op2 };
                    break;
                
                case ConditionalOpType.NOTEQUAL:
                    expr = new BinaryNotEqualExpression() { Op1 = Op1, Op2 = Op2 };
                    break;
                
                case ConditionalOpType.GREATER:
                    expr = new BinaryGreaterExpression() { Op1 = Op1, Op2 = Op2 };
                    break;
                
                case ConditionalOpType.GREATEREQ:
                    expr = new BinaryGreaterOrEqualExpression() { Op1 = Op1, Op2 = Op2 };
                    break;
                
                case ConditionalOpType.LESS:
                    expr = new BinaryLessExpression() { Op1 = Op1, Op2 = Op2 };
                    break;
                
                case ConditionalOpType.LESSEQ:
                    expr = new BinaryLessOrEqualExpression() { Op1 = Op1, Op2 = Op2 };
                    break;
            }

            if (expr != null)
            {
                // find implement
                impls = cjis.FindImplements(provider, expr);

                foreach (IOperandCommand im in impls)
                {
                    // AbstractBinaryOperandConditionalCommand
                    if (im is AbstractBinaryOperandConditionalCommand)
                    {
                        AbstractBinaryOperandConditionalCommand cmd = im as AbstractBinaryOperandConditionalCommand;
                        // The branch data is pushed into each binary command before its own
                        // CollectInformation runs, so that call already sees FBG and the true-path
                        // label text. A null TruePath leaves the command's label as it was.
                        cmd.FBG = FBG;
                        if (TruePath != null)
                        {
                            cmd.TruePath = TruePath.Text;
                        }
                    }
                    im.CollectInformation(provider);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService oservice = provider.GetService<IOperandService>();
            IOptionService optionService = provider.GetService<IOptionService>();

            oservice.validateOperand(ec, Op1);
            oservice.validateOperand(ec, Op2);

            base.validate(ec, provider);

            // A null list and an empty one are handled the same way: a single error at this step's
            // location, with no arguments.
            if (impls != null && impls.Any())
            {
                foreach (var impl in impls)
                {
                    // do validate
                    impl.Validate(ec, provider);
                }
            }
            else
            {
                ec.Add(this.Location, QCodeErrorId.NO_FOUND_OPERAND_CONDITION_IMPLEMENT, new object[] { });
            }
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // True when at least one implementation that restricts its use reports the path as
            // forbidden. Implementations without that interface never block a path.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
