/*
 * Emits M_QCI_PxAddDat for a Reg24 target assigned a port plus another operand. The target
 * register's page and name come first, then the source port and the other operand's number value.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The register service is used only to find the target register's page; the register
            // name itself is passed unchanged.
            var regSrv = provider.GetService<Services.IRegisterService>();

            var targetReg = regSrv.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("M_QCI_PxAddDat", CodegenHelper.AsExpression(targetReg.Page)
                        , CodegenHelper.AsExpression(TargetOp.RegisterValue)
                        , CodegenHelper.AsExpression(SourceOp1.PortValue)
                        , CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg24;

    }
}
