/*
 * Compiles an OR of a port with a register, stored into a register, into one Ri_Px_OR_Rj Nyasm
 * command. Both the target and the second source are registers. Each is looked up by name through
 * one shared register service to supply its page.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignPortOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			Register register = registerService.GetRegisterByName(TargetOp.RegisterValue);
			Register register2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);
			// Each register's name is preceded by its own page, and the port from the first source
			// sits between the two pairs.
			return new NyasmCommand("Ri_Px_OR_Rj", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.REGISTER;
		public override NY9TSymbolType RequiredSourceOp1Type
		{
			get;
		} = NY9TSymbolType.PORT;
		public override NY9TSymbolType RequiredSourceOp2Type
		{
			get;
		} = NY9TSymbolType.REGISTER;
	}
}
