/*
 * Compiles an OR of two registers into a third as one Ri_Rj_OR_Rk Nyasm command. All three
 * operands are registers, so three lookups give three pages. The command takes three page/name
 * pairs, in the order target, first source, second source.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
	internal class AssignRegOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
	{
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			provider.GetService<IOptionService>();
			IRegisterService registerService = provider.GetService<IRegisterService>();
			// One register service instance serves all three lookups.
			Register register = registerService.GetRegisterByName(TargetOp.RegisterValue);
			Register register2 = registerService.GetRegisterByName(SourceOp1.RegisterValue);
			Register register3 = registerService.GetRegisterByName(SourceOp2.RegisterValue);
			return new NyasmCommand("Ri_Rj_OR_Rk", CodegenHelper.AsPageExpression(register.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsPageExpression(register2.Page), CodegenHelper.AsExpression(SourceOp1.RegisterValue), CodegenHelper.AsPageExpression(register3.Page), CodegenHelper.AsExpression(SourceOp2.RegisterValue));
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
