/*
 * Compiles a right shift of a register by a constant, stored into a register, into one
 * Ri_Rj_RShift_Data Nyasm command. Unlike the OR forms, it derives from the non-commutative binary
 * base. It looks up pages only for the target and the shifted register.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignRegRightShiftDataToReg : AbstractBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			Register register = registerService.GetRegisterByName(TargetOp.RegisterValue);
			Register register2 = registerService.GetRegisterByName(SourceOp1.RegisterValue);
			// The shift amount is last and, being a constant, carries no page.
			return new NyasmCommand("Ri_Rj_RShift_Data", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.REGISTER;
		public override NY9TSymbolType RequiredSourceOp1Type
		{
			get;
		} = NY9TSymbolType.REGISTER;
		public override NY9TSymbolType RequiredSourceOp2Type {get;}
	}
}
