/*
 * Compiles copying one bit of a register to an I/O pin into one Px@n_Ri@n Nyasm command. Validate
 * reports a conflict only when the target pin is marked RESET in the I/O table. Codegen looks up
 * the register's page by name.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignRegBitToPin : AbstractSingleOperandAssignCommand
	{
		protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PIN;

		protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER_BIT;

		public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			// The first RESET entry at the target's port and feet is the one named in the error.
			Pin ny9TPin = provider.GetService<IOPinMappings.INY9TIoInfo>().Pins.FirstOrDefault((NY9TPin o) => o.Port == TargetOp.PinValue.Port && o.Feet == TargetOp.PinValue.Feet && o.Usage == NY9TSpecialUsage.RESET);
			if (ny9TPin != null)
			{
				ec.Add(TargetOp.Location, QCodeErrorId.PIN_CONFLICT_WITH_ANOTHER, $"{ny9TPin}");
			}
		}

		public override INyasmCode Codegen(System.IServiceProvider provider)
		{
			Services.IRegisterService service = provider.GetService<IRegisterService>();
			provider.GetService<IOptionService>();
			Register register = service.GetRegisterByName(SourceOp.RegisterValue);
			// Arguments are the pin's port and feet, the register's page and name, then the bit
			// index.
			return new NyasmCommand("Px@n_Ri@n", CodegenHelper.AsExpression(TargetOp.PinValue.Port), CodegenHelper.AsExpression(TargetOp.PinValue.Feet), CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(SourceOp.RegisterValue), CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
		}
	}
}
