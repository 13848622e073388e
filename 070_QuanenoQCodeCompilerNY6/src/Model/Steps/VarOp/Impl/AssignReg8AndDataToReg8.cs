/*
 * Emits M_QCI_VarAndDat with FirmwareApi.Var8Bit for Reg8 = Reg8 and number, in either written
 * order. Its arguments are the target page and name, the source page and name, then the number.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignReg8AndDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regSrv = provider.GetService<Services.IRegisterService>();
            // Pages are looked up under each name with "l" appended, while the emitted name stays
            // unsuffixed. A register named X is resolved as Xl, yet X goes into the command.
            var targetReg = regSrv.GetRegisterByName(TargetOp.RegisterValue + "l");
            var doReg = regSrv.GetRegisterByName(SourceOp1.RegisterValue + "l");

            return new NyasmCommand("M_QCI_VarAndDat", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page)
                , CodegenHelper.AsExpression(TargetOp.RegisterValue)
                , CodegenHelper.AsExpression(doReg.Page)
                , CodegenHelper.AsExpression(SourceOp1.RegisterValue)
                , CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

    }
}
