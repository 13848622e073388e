using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortOrRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.Register;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Only the register operand gets a page; the ports are passed without one.
            Register op2 = provider.GetService<IRegisterService>().GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("M_QCI_PyOrVar", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(op2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Port;
    }
}
