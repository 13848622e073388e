/*
 * Emits M_QCI_VarAddVar with FirmwareApi.Var8Bit for Reg8 = Reg8 + Reg8. It passes the page and
 * name of the target, then of SourceOp1, then of SourceOp2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignReg8AddReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regSrv = provider.GetService<Services.IRegisterService>();

            // Every page comes from a lookup of the name with "l" appended, but the command still
            // gets the bare names. For X = Y + Z it reads the pages of Xl, Yl and Zl and emits X,
            // Y and Z.
            var targetReg = regSrv.GetRegisterByName(TargetOp.RegisterValue + "l");
            var do1Reg = regSrv.GetRegisterByName(SourceOp1.RegisterValue + "l");
            var do2Reg = regSrv.GetRegisterByName(SourceOp2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_VarAddVar", FirmwareApi.Var8Bit, CodegenHelper.AsExpression(targetReg.Page)
                , CodegenHelper.AsExpression(TargetOp.RegisterValue)
                , CodegenHelper.AsExpression(do1Reg.Page)
                , CodegenHelper.AsExpression(SourceOp1.RegisterValue)
                , CodegenHelper.AsExpression(do2Reg.Page)
                , CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg8;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

    }
}
