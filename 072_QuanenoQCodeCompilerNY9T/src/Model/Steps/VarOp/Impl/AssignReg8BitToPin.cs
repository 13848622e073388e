/*
 * Compiles copying one bit of an 8-bit register to an I/O pin into one Px@n_Xi@n Nyasm command.
 * Validate rejects a target pin that the I/O table marks as RESET. Codegen handles the 8-bit
 * register as a high and a low register.
 */
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignReg8BitToPin : AbstractSingleOperandAssignCommand
	{
		protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PIN;

		protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER8_BIT;

		public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			// Here only an entry with RESET usage at the same port and feet counts as a conflict,
			// unlike the constant and pin-to-pin assignments.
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
			// The halves are found by appending h and l to the register name. For example, a
			// register named A is looked up as Ah and Al. Each half's page precedes its name, and
			// the bit index comes last.
			Register register = service.GetRegisterByName($"{SourceOp.RegisterValue}h");
			Register register2 = service.GetRegisterByName($"{SourceOp.RegisterValue}l");
			return new NyasmCommand("Px@n_Xi@n", CodegenHelper.AsExpression(TargetOp.PinValue.Port), CodegenHelper.AsExpression(TargetOp.PinValue.Feet), CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression($"{SourceOp.RegisterValue}h"), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression($"{SourceOp.RegisterValue}l"), CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
		}
	}
}
