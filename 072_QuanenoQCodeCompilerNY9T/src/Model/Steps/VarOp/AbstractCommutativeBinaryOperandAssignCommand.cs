/*
 * Extends the binary assignment match so the two source operands may appear in either order, as
 * for commutative operations. Supports accepts the required types in the declared order or the
 * swapped order. CreateInstance puts the operands back into declared order, so Codegen in derived
 * classes always reads the first required type from SourceOp1 and the second from SourceOp2.
 */
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Services;

    internal abstract class AbstractCommutativeBinaryOperandAssignCommand : AbstractBinaryOperandAssignCommand
    {
        #region IOperandCommand 成员

        public abstract override NY9TSymbolType RequiredSourceOp1Type { get; }
        public abstract override NY9TSymbolType RequiredSourceOp2Type { get; }
        public abstract override NY9TSymbolType RequiredTargetType { get; }

        public abstract override INyasmCode Codegen(IServiceProvider provider);

        #endregion

        public override bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            var left = (expr as AssignExpression).Lhs;
            var right = (expr as AssignExpression).Rhs;

            if (!(left is SingleVariableExpression))
            {
                return false;
            }
            var targetOp = (left as SingleVariableExpression).Op;
            if (!(targetOp is NY9TOperand))
            {
                return false;
            }
            if ((targetOp as NY9TOperand).NY9TType != this.RequiredTargetType)
            {
                return false;
            }

            if (!(right is IBinaryOperationExpression))
            {
                return false;
            }
            NY9TOperand op1 = (right as IBinaryOperationExpression).Lhs as NY9TOperand;
            NY9TOperand op2 = (right as IBinaryOperationExpression).Rhs as NY9TOperand;

            // A side that is not an NY9T operand becomes null through "as", which rejects the
            // expression here.
            if (op1 == null || op2 == null)
            {
                return false;
            }

            // With a PORT/NUMBER pair, both p + 5 and 5 + p match; the second clause covers the
            // swapped case.
            return ((op1.NY9TType == this.RequiredSourceOp1Type) && (op2.NY9TType == this.RequiredSourceOp2Type))
                || ((op1.NY9TType == this.RequiredSourceOp2Type) && (op2.NY9TType == this.RequiredSourceOp1Type));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var left = (expr as AssignExpression).Lhs;
            var right = (expr as AssignExpression).Rhs;

            var ret = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType());
            ret.TargetOp = ((left as SingleVariableExpression).Op as NY9TOperand);

            var op1 = (right as IBinaryOperationExpression).Lhs as NY9TOperand;
            var op2 = (right as IBinaryOperationExpression).Rhs as NY9TOperand;

            // The declared order is checked first, so when both required types are equal, as in
            // register plus register, the operands keep their written order. For 5 + p the else
            // branch gives SourceOp1 = p and SourceOp2 = 5.
            if (op1.NY9TType == this.RequiredSourceOp1Type && op2.NY9TType == this.RequiredSourceOp2Type)
            {
                ret.SourceOp1 = op1;
                ret.SourceOp2 = op2;
            }
            else
            {
                ret.SourceOp1 = op2;
                ret.SourceOp2 = op1;
            }

            return ret;
        }
    }

}
