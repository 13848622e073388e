/*
 * Compiles an OR of a port with a constant, stored into a register, into one Ri_Px_OR_Data Nyasm
 * command. Codegen adds the target register's page, found by name through the register service.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignPortOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			// Only the target is a register, so this is the only page lookup. The page is emitted
			// ahead of the register's name, followed by the port and the constant.
			Register register = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue);
			return new NyasmCommand("Ri_Px_OR_Data", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsExpression(SourceOp2.NumberValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.REGISTER;
		public override NY9TSymbolType RequiredSourceOp1Type
		{
			get;
		} = NY9TSymbolType.PORT;
		public override NY9TSymbolType RequiredSourceOp2Type {get;}
	}
}
