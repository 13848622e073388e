/*
 * Compiles a right shift of an 8-bit register by a constant, stored into an 8-bit register, into
 * one Xi_Xj_RShift_Data Nyasm command. It derives from AbstractBinaryOperandAssignCommand rather
 * than the commutative base used by the OR forms.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignReg8RightShiftDataToReg8 : AbstractBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// Target and source are each split into high and low registers by appending h and l,
			// giving four page lookups.
			Register register = registerService.GetRegisterByName($"{TargetOp.RegisterValue}h");
			Register register2 = registerService.GetRegisterByName($"{TargetOp.RegisterValue}l");
			Register register3 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}h");
			Register register4 = registerService.GetRegisterByName($"{SourceOp1.RegisterValue}l");
			// The first eight arguments are page/name pairs. The shift amount goes last as a
			// constant with no page.
			return new NyasmCommand("Xi_Xj_RShift_Data", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}H"), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression($"{TargetOp.RegisterValue}L"), CodegenHelper.AsPageExpression(register3.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}H"), CodegenHelper.AsPageExpression(register4.Page), CodegenHelper.AsExpression($"{SourceOp1.RegisterValue}L"), CodegenHelper.AsExpression(SourceOp2.NumberValue));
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
