/*
 * Variant of the binary assign base for operations whose operands can be swapped. Supports accepts
 * the two source types in either order. For an expression that passed Supports, CreateInstance
 * reorders the operands so that SourceOp1 holds the operand of RequiredSourceOp1Type. The abstract
 * members are redeclared unchanged, and CollectInformation and Validate come from the base class.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp
{
    abstract class AbstractCommutativeBinaryOperandAssignCommand : AbstractBinaryOperandAssignCommand
    {
        public abstract override SymbolType RequiredSourceOp1Type { get; }

        public abstract override SymbolType RequiredSourceOp2Type { get; }

        public abstract override SymbolType RequiredTargetType { get; }

        public abstract override INyasmCode Codegen(IServiceProvider provider);

        public override bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            IExpression lhs = (expr as AssignExpression).Lhs;
            IExpression rhs = (expr as AssignExpression).Rhs;
            if (!(lhs is SingleVariableExpression)) return false;
            if ((lhs as SingleVariableExpression).Op.Type != RequiredTargetType) return false;
            IBinaryOperationExpression bin = rhs as IBinaryOperationExpression;
            if (bin == null) return false;
            // && binds tighter than ||, so this reads as the written order or the swapped order.
            return bin.Lhs.Type == RequiredSourceOp1Type
                && bin.Rhs.Type == RequiredSourceOp2Type
                || bin.Lhs.Type == RequiredSourceOp2Type
                && bin.Rhs.Type == RequiredSourceOp1Type;
        }

        public override IOperandCommand CreateInstance(IExpression ex)
        {
            IExpression lhs = (ex as AssignExpression).Lhs;
            AbstractBinaryOperandAssignCommand cmd = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType());
            cmd.TargetOp = (lhs as SingleVariableExpression).Op;
            IBinaryOperationExpression bin = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            // When both required types are equal, the written order is kept. Otherwise, for x = a
            // op b with a of the second type, SourceOp1 becomes b and SourceOp2 becomes a.
            if (bin.Lhs.Type == RequiredSourceOp1Type
                   && bin.Rhs.Type == RequiredSourceOp2Type)
            {
                cmd.SourceOp1 = bin.Lhs;
                cmd.SourceOp2 = bin.Rhs;
            }
            else
            {
                cmd.SourceOp1 = bin.Rhs;
                cmd.SourceOp2 = bin.Lhs;
            }
            return cmd;
        }
	}
}
