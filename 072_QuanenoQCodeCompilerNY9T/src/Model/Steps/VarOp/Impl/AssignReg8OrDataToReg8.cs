/*
 * Compiles an OR of an 8-bit register with a constant, stored into an 8-bit register, into one
 * Xi_Xj_OR_Data Nyasm command. Each 8-bit operand is handled as a high and a low register, each
 * looked up separately to get its own page.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignReg8OrDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Page lookups use the suffixes h and l, while the emitted names use H and L. So for a
			// target named A, pages come from Ah and Al and the command names AH and AL.
			Register register = registerService.GetRegisterByName($"{TargetOp.RegisterValue}h");
			Register register2 = registerService.GetRegisterByName($"{TargetOp.RegisterValue}l");
			Register register3 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}h");
			Register register4 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}l");
			// Arguments are page/name pairs for target high, target low, source high and source
			// low, then the constant.
			return new NyasmCommand("Xi_Xj_OR_Data", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}H"), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}L"), CodegenHelper.AsPageExpression(register3.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}H"), CodegenHelper.AsPageExpression(register4.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}L"), CodegenHelper.AsExpression(SourceOp2.NumberValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.REGISTER8;
		public override NY9TSymbolType RequiredSourceOp1Type
		{
			get;
		} = NY9TSymbolType.REGISTER8;
		public override NY9TSymbolType RequiredSourceOp2Type {get;}
	}
}
