/*
 * Variant of the binary assignment match for commands whose two source operands may be written in
 * either order. Supports accepts the source types in either arrangement. After a Supports match,
 * CreateInstance swaps them when needed, so SourceOp1 holds RequiredSourceOp1Type and SourceOp2
 * holds RequiredSourceOp2Type. Subclass Codegen can therefore read the operands by fixed position.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp
{
	abstract class AbstractCommutativeBinaryOperandAssignCommand : AbstractBinaryOperandAssignCommand
	{
		/// <summary>
		/// Redeclared abstract so each concrete subclass must supply its own types and Codegen.
		/// </summary>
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
			if ((lhs as SingleVariableExpression).Op.Type != this.RequiredTargetType) return false;
			IBinaryOperationExpression binaryRhs = rhs as IBinaryOperationExpression;
			if (binaryRhs == null) return false;
			return
				(binaryRhs.Lhs.Type == this.RequiredSourceOp1Type && binaryRhs.Rhs.Type == this.RequiredSourceOp2Type)
				|| (binaryRhs.Lhs.Type == this.RequiredSourceOp2Type && binaryRhs.Rhs.Type == this.RequiredSourceOp1Type);
		}
		public override IOperandCommand CreateInstance(IExpression ex)
		{
			IExpression lhs = (ex as AssignExpression).Lhs;
			IExpression rhs = (ex as AssignExpression).Rhs;
			AbstractBinaryOperandAssignCommand result = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType( ));
			result.TargetOp = (lhs as SingleVariableExpression).Op;
			IBinaryOperationExpression rhsBinaryOp = rhs as IBinaryOperationExpression;
			// Example: with Op1 as Port and Op2 as Reg, r + p (Reg on the left) fails this test
			// and is swapped, giving SourceOp1 = p and SourceOp2 = r. When both required types are
			// equal, this branch is always taken and the written order is kept.
			if (rhsBinaryOp.Lhs.Type == this.RequiredSourceOp1Type && rhsBinaryOp.Rhs.Type == this.RequiredSourceOp2Type)
			{
				result.SourceOp1 = (rhs as IBinaryOperationExpression).Lhs;
				result.SourceOp2 = (rhs as IBinaryOperationExpression).Rhs;
			}
			else
			{
				result.SourceOp1 = (rhs as IBinaryOperationExpression).Rhs;
				result.SourceOp2 = (rhs as IBinaryOperationExpression).Lhs;
			}
			return result;
		}
	}
}
