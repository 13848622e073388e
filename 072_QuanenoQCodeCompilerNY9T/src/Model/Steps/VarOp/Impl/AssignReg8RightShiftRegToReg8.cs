/*
 * Compiles a right shift of an 8-bit register by an amount held in a plain register into one
 * Xi_Xj_RShift_Rk Nyasm command. The target and the first source are 8-bit registers split into
 * high and low registers. The shift register is looked up under its own name, so one register
 * service resolves five pages.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignReg8RightShiftRegToReg8 : AbstractBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			Register register = registerService.GetRegisterByName($"{TargetOp.RegisterValue}h");
			Register register2 = registerService.GetRegisterByName($"{TargetOp.RegisterValue}l");
			Register register3 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}h");
			Register register4 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}l");
			// The shift operand is REGISTER, not REGISTER8, so no h or l suffix is added to its
			// name.
			Register register5 = registerService.GetRegisterByName(SourceOp2.RegisterValue);
			// The command takes ten arguments: four high/low page/name pairs, then the shift
			// register's page and name.
			return new NyasmCommand("Xi_Xj_RShift_Rk", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}H"), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}L"), CodegenHelper.AsPageExpression(register3.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}H"), CodegenHelper.AsPageExpression(register4.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}L"), CodegenHelper.AsPageExpression(register5.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.REGISTER8;
		public override NY9TSymbolType RequiredSourceOp1Type
		{
			get;
		} = NY9TSymbolType.REGISTER8;
		public override NY9TSymbolType RequiredSourceOp2Type
		{
			get;
		} = NY9TSymbolType.REGISTER;
	}
}
