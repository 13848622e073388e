/*
 * Emits M_QCI_VarAddDat with FirmwareApi.Var4Bit for a Reg24 target assigned a Reg24 register plus
 * another operand. Its arguments are the target page and name, the source page and name, then the
 * other operand's number value.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignRegAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Unlike the Reg8 commands, registers are looked up by their plain names, so each page
            // read belongs to the same name that is emitted.
            var regSrv = provider.GetService<Services.IRegisterService>();
            var targetReg = regSrv.GetRegisterByName(TargetOp.RegisterValue);
            var doReg = regSrv.GetRegisterByName(SourceOp1.RegisterValue);

            return new NyasmCommand("M_QCI_VarAddDat", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(targetReg.Page)
                , CodegenHelper.AsExpression(TargetOp.RegisterValue)
                , CodegenHelper.AsExpression(doReg.Page)
                , CodegenHelper.AsExpression(SourceOp1.RegisterValue)
                , CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg24;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg24;

    }
}
