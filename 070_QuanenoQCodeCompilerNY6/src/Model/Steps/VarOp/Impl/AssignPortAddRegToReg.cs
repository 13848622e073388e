/*
 * Emits M_QCI_PxAddVar for Reg24 = port + Reg24, in either written order. Its arguments are the
 * target page and name, the source port, then the source register's page and name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regSrv = provider.GetService<Services.IRegisterService>();

            // Both registers are resolved only to read their pages. For r1 = p + r2 the output is
            // the page of r1, r1, p, the page of r2, then r2.
            var targetReg = regSrv.GetRegisterByName(TargetOp.RegisterValue);
            var doReg = regSrv.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("M_QCI_PxAddVar", CodegenHelper.AsExpression(targetReg.Page)
                        , CodegenHelper.AsExpression(TargetOp.RegisterValue)
                        , CodegenHelper.AsExpression(SourceOp1.PortValue)
                        , CodegenHelper.AsExpression(doReg.Page)
                        , CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg24;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg24;

    }
}
