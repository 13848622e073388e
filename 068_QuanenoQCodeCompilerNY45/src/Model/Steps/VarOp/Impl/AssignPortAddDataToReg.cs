/*
 * Emits Ri_Px_PLUS_data for a register target from a port and a data operand. The target
 * register's page and name come first, then the source port and the number, with the precharge
 * argument appended by AppendPrecharge.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignPortAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
		/// <summary>
		/// This property has no initializer and is matched against default(SymbolType); that
		/// operand is read through NumberValue.
		/// </summary>
		public override SymbolType RequiredSourceOp2Type { get; }
		public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			IRegisterService regSvc = provider.GetService<IRegisterService>( );
			var optionSvc = provider.GetService<IOptionService>( );
			// The register service lookup is used only for the target's page; the register itself
			// is emitted by name.
			Register target = regSvc.GetRegisterByName(this.TargetOp.RegisterValue);
			NyasmExpressionCollection parameters = new NyasmExpressionCollection();
			parameters.Add(
				CodegenHelper.AsPageExpression(target.Page),
				CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
				CodegenHelper.AsExpression(this.SourceOp1.PortValue),
				CodegenHelper.AsExpression(this.SourceOp2.NumberValue)
			);
			return new NyasmCommand(
				"Ri_Px_PLUS_data",
				AppendPrecharge(parameters, provider)
			);
		}
	}
}
