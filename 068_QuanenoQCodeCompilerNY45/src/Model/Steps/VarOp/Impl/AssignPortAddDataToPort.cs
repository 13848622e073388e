/*
 * Emits Px_Py_Plus_Data for a port target from a port and a data operand, written in either order.
 * Parameters are the target port, the source port and then the number, followed by the precharge
 * argument from AppendPrecharge.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
	class AssignPortAddDataToPort : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
		/// <summary>
		/// This property has no initializer, so it holds default(SymbolType); Supports matches the
		/// second operand against that value, and Codegen reads its NumberValue.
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
				"Px_Py_Plus_Data",
				AppendPrecharge(parameters, provider)
			);
		}
	}
}
