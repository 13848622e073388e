/*
 * Copies a bit of one plain register into a bit of another. Both operand types are REGISTERBIT,
 * and the code is emitted as M_QCI_VarbToVarb in Var4Bit mode.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegBitToRegBit:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
		protected override SymbolType RequiredTargetOpType
		{
			get
			{
				return SymbolType.REGISTERBIT;
			}
		}

		protected override SymbolType RequiredSourceOpType
		{
			get
			{
				return SymbolType.REGISTERBIT;
			}
		}

		/// <summary>
		/// The casts assume a single-variable expression on each side.
		/// </summary>
		public override IOperandCommand CreateInstance(IExpression ex)
		{
			var result = new AssignRegBitToRegBit();
			result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
			result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
			return result;
		}

		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Target register and bit come before source register and bit.
			return new NyasmCommand("M_QCI_VarbToVarb", FirmwareApi.Var4Bit, TargetOp.RegisterValue.AsExpression(), TargetOp.RegisterBitValue.AsExpression(), SourceOp.RegisterValue.AsExpression(), SourceOp.RegisterBitValue.AsExpression());
		}
	}
}
