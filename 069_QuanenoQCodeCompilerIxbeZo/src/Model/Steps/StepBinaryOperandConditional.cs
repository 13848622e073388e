/*
 * Compiles a two-operand comparison step. collectInformation resolves both operands, builds the
 * comparison expression that matches OpType, and asks the conditional-jump service for the
 * implementations of that expression. It passes FBG and the true-path label to each implementation
 * before that implementation collects its own information. Validation checks the operands and the
 * implementations, codegen joins the implementations' code and appends the false path, and path
 * restrictions are left to the implementations. impls is assigned only in collectInformation, so
 * that method must run before SupportsNY4plus, codegen, validate or IsForbiddenIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepBinaryOperandConditional : StepConditionalBase, INY4plusStep
    {
        /// <summary>
        /// Set by collectInformation; every other member reads it, and before that call it is still
        /// null.
        /// </summary>
        IEnumerable<IOperandCommand> impls;

        public StepBinaryOperandConditional()
        {
            Type = StepType.CONDITION;
        }

        public Operand Op1 { get; set; }
        public Operand Op2 { get; set; }
        public ConditionalOpType OpType { get; set; }

        /// <summary>
        /// True only when every implementation is an AbstractBinaryOperandCondition that reports
        /// NY4plus support; an empty implementation list yields true.
        /// </summary>
        public bool SupportsNY4plus
        {
            get
            {
                //all impls are nyasm generators.
                foreach (var impl in impls) if (!(impl is AbstractBinaryOperandCondition)) return false;
                //all impls support 4plus
                foreach (var impl in impls)
                {
                    // The first loop has already returned false for any other type, so this cast
                    // cannot yield null.
                    if (!(impl as AbstractBinaryOperandCondition).SupportsNY4plus) return false;
                }
                return true;
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();
            // The implementations' code is added in the order the service returned them, and the
            // false-path code always comes last.
            foreach (var code in from o in impls select o.Codegen(provider))
                codes.AddCode(code);
            codegenFalsePath(codes, provider);
            return codes;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IOperandService opservice = provider.GetService<IOperandService>();
            opservice.FindOperand(Op1);
            opservice.FindOperand(Op2);

            // If OpType matches none of the cases, expression stays null and is passed to
            // FindImplements unchanged.
            IExpression expression = null;
            switch (OpType)
            {
                case ConditionalOpType.Equal: expression = new BinaryEqualExpression() { Op1 = Op1, Op2 = Op2 }; break;
                case ConditionalOpType.GreaterThan: expression = new BinaryGreaterExpression() { Op1 = Op1, Op2 = Op2 }; break;
                case ConditionalOpType.GreaterThanOrEqual: expression = new BinaryGreaterOrEqualExpression() { Op1 = Op1, Op2 = Op2 }; break;
                case ConditionalOpType.LessThan: expression = new BinaryLessExpression() { Op1 = Op1, Op2 = Op2 }; break;
                case ConditionalOpType.LessThanOrEqual: expression = new BinaryLessOrEqualExpression() { Op1 = Op1, Op2 = Op2 }; break;
                case ConditionalOpType.NotEqual: expression = new BinaryNotEqualExpression() { Op1 = Op1, Op2 = Op2 }; break;
            }

            IConditionalJumpImplementService service = provider.GetService<IConditionalJumpImplementService>();
            impls = service.FindImplements(provider, expression);

            foreach (var impl in impls)
            {
                // Only AbstractBinaryOperandCondition implementations receive FBG and the
                // true-path label; other implementations go straight to CollectInformation.
                if (impl is AbstractBinaryOperandCondition)
                {
                    var binCond = impl as AbstractBinaryOperandCondition;
                    binCond.FBG = FBG;
                    // When there is no TruePath, the implementation's own TruePath value is left
                    // as it is.
                    if (this.TruePath != null) binCond.TruePath = this.TruePath.Text;
                }
                // Runs after FBG and TruePath are assigned, so the implementation can use them
                // while it collects information.
                impl.CollectInformation(provider);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect feedback = provider.GetService<IErrorCollect>();
            base.validate(provider);
            var opch = provider.GetService<IOperandService>();
            opch.ValidateOperand(provider, Op1);
            opch.ValidateOperand(provider, Op2);
            // An empty implementation list means the comparison has no implementation, which is
            // reported once at the step's location.
            if (impls.Any())
            {
                foreach (var impl in impls) impl.Validate(feedback, provider);
            }
            else
            {
                feedback.Add(Location, QCodeErrorId.Operator_Impl_Not_Exists);
            }
        }

        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Implementations that are not IUsageRestrictedStep never forbid a path; with no
            // implementations the result is false.
            return impls.OfType<IUsageRestrictedStep>().Any(o => o.IsForbiddenIn(path, provider));
        }
    }
}
