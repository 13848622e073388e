/*
 * Compiles a right shift of a register by an amount held in another register into one
 * Ri_Rj_RShift_Rk Nyasm command. The target, the shifted register and the shift register are each
 * looked up by name for their pages. They are emitted as three page/name pairs in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignRegRightShiftRegToReg : AbstractBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			Register register = registerService.GetRegisterByName(TargetOp.RegisterValue);
			Register register2 = registerService.GetRegisterByName(SourceOp1.RegisterValue);
			// The shift-amount register is the second source, so its page/name pair comes last.
			Register register3 = registerService.GetRegisterByName(SourceOp2.RegisterValue);
			return new NyasmCommand("Ri_Rj_RShift_Rk", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsPageExpression(register3.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.REGISTER;
		public override NY9TSymbolType RequiredSourceOp1Type
		{
			get;
		} = NY9TSymbolType.REGISTER;
		public override NY9TSymbolType RequiredSourceOp2Type
		{
			get;
		} = NY9TSymbolType.REGISTER;
	}
}
