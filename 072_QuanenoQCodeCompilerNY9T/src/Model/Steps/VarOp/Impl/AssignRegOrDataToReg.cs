/*
 * Compiles an OR of a register with a constant, stored into a register, into one Ri_Rj_OR_Data
 * Nyasm command. The target and the first source are both registers, so each is looked up by name
 * through a shared register service to supply its page.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignRegOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			Register register = registerService.GetRegisterByName(TargetOp.RegisterValue);
			Register register2 = registerService.GetRegisterByName(SourceOp1.RegisterValue);
			// Each register's page comes before its name, and the constant comes last with no
			// page.
			return new NyasmCommand("Ri_Rj_OR_Data", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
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
