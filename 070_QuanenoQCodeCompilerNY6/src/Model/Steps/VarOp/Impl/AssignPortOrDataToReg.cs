using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Only the page comes from this lookup; the register name itself is emitted from
            // TargetOp.
            Register reg = provider.GetService<IRegisterService>().GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("M_QCI_PxOrDat", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue),
            });
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Register;
    }
}
