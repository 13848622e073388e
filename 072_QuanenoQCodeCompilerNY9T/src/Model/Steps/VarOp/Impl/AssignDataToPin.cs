/*
 * Compiles an assignment of a constant to a single I/O pin into one Nyasm command. Validate
 * reports any special-usage pin at the target's position and checks the constant's range. Codegen
 * then picks one of two commands by the constant's value.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignDataToPin : AbstractSingleOperandAssignCommand
	{
		protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PIN;

		protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.NUMBER;

		public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			// Searches the device's I/O table for an entry at the same port and feet whose usage
			// is neither DIRECT_INPUT nor DIRECT_OUTPUT. The first such entry found is the one
			// named in the conflict error.
			NY9TPin ny9TPin = provider.GetService<IOPinMappings.INY9TIoInfo>().Pins.FirstOrDefault((NY9TPin o) => o.Port == TargetOp.PinValue.Port && o.Feet == TargetOp.PinValue.Feet && o.Usage != NY9TSpecialUsage.DIRECT_INPUT && o.Usage != NY9TSpecialUsage.DIRECT_OUTPUT);
			if (ny9TPin != null)
			{
				ec.Add(TargetOp.Location, QCodeErrorId.PIN_CONFLICT_WITH_ANOTHER, $"{ny9TPin}");
			}
			// The constant must be a NUMBER from 0 to 1.
			ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 1), SourceOp).PopulateTo(ec);
		}

		public override INyasmCode Codegen(System.IServiceProvider provider)
		{
			// Any value other than 0 produces Px@n_1. For example, a value of 1 emits Px@n_1 with
			// the target pin's port and feet.
			if (SourceOp.NumberValue == 0)
			{
				return new NyasmCommand("Px@n_0", CodegenHelper.AsExpression(TargetOp.PinValue.Port), CodegenHelper.AsExpression(TargetOp.PinValue.Feet));
			}
			return new NyasmCommand("Px@n_1", CodegenHelper.AsExpression(TargetOp.PinValue.Port), CodegenHelper.AsExpression(TargetOp.PinValue.Feet));
		}
	}
}
