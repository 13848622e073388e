/*
 * Compiles an OR of a port with a register, stored into a port, into one Px_Py_OR_Ri Nyasm
 * command. Only the second source is a register, so it is the only operand whose page is looked up
 * and emitted.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignPortOrRegToPort : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			Register register = provider.GetService<IRegisterService>().GetRegisterByName(SourceOp2.RegisterValue);
			// Arguments are the target port, the first source port, then the register's page
			// followed by its name.
			return new NyasmCommand("Px_Py_OR_Ri", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsExpression(SourceOp1.PortValue), CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
		}

		public override NY9TSymbolType RequiredTargetType
		{
			get;
		} = NY9TSymbolType.PORT;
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
