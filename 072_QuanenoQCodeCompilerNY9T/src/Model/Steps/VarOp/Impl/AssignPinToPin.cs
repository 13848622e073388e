/*
 * Compiles a pin-to-pin copy into one Px@n_Py@n Nyasm command. Validate checks only the target pin
 * for a conflict with a special-usage pin. The source pin is not checked here.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignPinToPin : AbstractSingleOperandAssignCommand
	{
		protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PIN;

		protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.PIN;

		public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			// The target conflicts when the I/O table holds an entry at its port and feet with a
			// usage other than DIRECT_INPUT or DIRECT_OUTPUT.
			Pin ny9TPin = provider.GetService<IOPinMappings.INY9TIoInfo>().Pins.FirstOrDefault((NY9TPin o) => o.Port == TargetOp.PinValue.Port && o.Feet == TargetOp.PinValue.Feet && o.Usage != NY9TSpecialUsage.DIRECT_INPUT && o.Usage != NY9TSpecialUsage.DIRECT_OUTPUT);
			if (ny9TPin != null)
			{
				ec.Add(TargetOp.Location, QCodeErrorId.PIN_CONFLICT_WITH_ANOTHER, $"{ny9TPin}");
			}
		}

		public override INyasmCode Codegen(System.IServiceProvider provider)
		{
			// Arguments are the target's port and feet, then the source's port and feet.
			return new NyasmCommand("Px@n_Py@n", CodegenHelper.AsExpression(TargetOp.PinValue.Port), CodegenHelper.AsExpression(TargetOp.PinValue.Feet), CodegenHelper.AsExpression(SourceOp.PinValue.Port), CodegenHelper.AsExpression(SourceOp.PinValue.Feet));
		}
	}
}
