/*
 * Emits M_QCI_VarAddVar with FirmwareApi.Var4Bit for Reg24 = Reg24 + Reg24. It passes the page and
 * name of the target, then of SourceOp1, then of SourceOp2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignRegAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {

            // Each of the three registers is looked up by its plain name only to read its page.
            // For A = B + C the arguments run Var4Bit, page of A, A, page of B, B, page of C, C.
            var regSrv = provider.GetService<Services.IRegisterService>();
            var targetReg = regSrv.GetRegisterByName(TargetOp.RegisterValue);
            var doReg = regSrv.GetRegisterByName(SourceOp1.RegisterValue);
            var rhsReg = regSrv.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("M_QCI_VarAddVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page)
                        , CodegenHelper.AsExpression(TargetOp.RegisterValue)
                        , CodegenHelper.AsExpression(doReg.Page)
                        , CodegenHelper.AsExpression(SourceOp1.RegisterValue)
                        , CodegenHelper.AsExpression(rhsReg.Page)
                        , CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg24;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg24;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg24;

    }
}
