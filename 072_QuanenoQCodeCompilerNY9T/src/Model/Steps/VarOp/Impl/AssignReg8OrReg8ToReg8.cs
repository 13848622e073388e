/*
 * Compiles an OR of two 8-bit registers into a third as one Xi_Xj_OR_Xk Nyasm command. All three
 * operands are 8-bit, so each is split into a high and a low register. Six lookups through one
 * register service supply six pages. For a target named A, the pages come from Ah and Al and the
 * emitted names are AH and AL.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignReg8OrReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Lookups run in the same order the pairs are emitted: target, then first source, then
			// second source, each high before low.
			Register register = registerService.GetRegisterByName($"{TargetOp.RegisterValue}h");
			Register register2 = registerService.GetRegisterByName($"{TargetOp.RegisterValue}l");
			Register register3 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}h");
			Register register4 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}l");
			Register register5 = registerService.GetRegisterByName($"{SourceOp2.RegisterValue}h");
			Register register6 = registerService.GetRegisterByName($"{SourceOp2.RegisterValue}l");
			// The command takes twelve arguments, as six page/name pairs.
			return new NyasmCommand("Xi_Xj_OR_Xk", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}H"), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}L"), CodegenHelper.AsPageExpression(register3.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}H"), CodegenHelper.AsPageExpression(register4.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}L"), CodegenHelper.AsPageExpression(register5.Page), CodegenHelper.AsExpression($"{SourceOp2.RegisterValue}H"), CodegenHelper.AsPageExpression(register6.Page), CodegenHelper.AsExpression($"{SourceOp2.RegisterValue}L"));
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
		} = NY9TSymbolType.REGISTER8;
	}
}
