/*
 * Assigns the XOR of two registers to a register. The three type overrides require Reg for the
 * target and both sources, and Codegen emits M_QCI_VarXorVar.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	internal class AssignRegXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
	{
		public override SymbolType RequiredSourceOp1Type => SymbolType.Reg;
		public override SymbolType RequiredSourceOp2Type => SymbolType.Reg;
		public override SymbolType RequiredTargetType => SymbolType.Reg;

		/// <summary>
		/// Arguments are passed flat, not as grouped collections. FirmwareApi.Var4Bit comes first,
		/// then the target register, the first source and the second source.
		/// </summary>
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_VarXorVar",
				FirmwareApi.Var4Bit,
				CodegenHelper.AsExpression(TargetOp.RegisterValue),
				CodegenHelper.AsExpression(SourceOp1.RegisterValue),
				CodegenHelper.AsExpression(SourceOp2.RegisterValue));
		}
	}
}
