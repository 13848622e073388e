/*
 * Copies one 4-bit register into another with the same variable-to-variable command that the 8-bit
 * copy uses, here with the 4-bit mode flag. The pages of the target and the source are resolved by
 * their plain names.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegToReg : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER; }
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _regSvr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue);
            var source = _regSvr.GetRegisterByName(SourceOp.RegisterValue);
            // The trailing constant 0 matches the 8-bit copy's argument list, so the two copies
            // differ only in the mode flag and in how pages are looked up.
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var4Bit, target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), source.Page.AsExpression(), SourceOp.RegisterValue.AsExpression(), 0.AsExpression());
        }

    }
}
