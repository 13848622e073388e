/*
 * Emits the Px_Py_AND_Data command for a port target from a port and a data operand. The parameter
 * layout is the same as for Px_Py_Plus_Data: target port, source port, number, then the precharge
 * argument.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignPortAndDataToPort : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
		/// <summary>
		/// This property has no initializer, as in the other data commands; Codegen reads this
		/// operand's NumberValue.
		/// </summary>
		public override SymbolType RequiredSourceOp2Type { get; }
		public override SymbolType RequiredTargetType { get; } = SymbolType.Port;
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			var optionSvc = provider.GetService<IOptionService>( );
			NyasmExpressionCollection parameters = new NyasmExpressionCollection();
			parameters.Add(
				CodegenHelper.AsExpression(this.TargetOp.PortValue),
				CodegenHelper.AsExpression(this.SourceOp1.PortValue),
				CodegenHelper.AsExpression(this.SourceOp2.NumberValue)
			);
			return new NyasmCommand(
				"Px_Py_AND_Data",
				AppendPrecharge(parameters, provider)
			);
		}
	}
}
