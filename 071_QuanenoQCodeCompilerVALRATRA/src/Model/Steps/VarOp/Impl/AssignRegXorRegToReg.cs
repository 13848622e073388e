/*
 * XORs two 4-bit registers into a third with the XOR-of-variables command. It mirrors the 8-bit
 * version except for the mode flag and for looking registers up by their plain names. All three
 * registers are resolved to pages, and the command lists page and name for the target, the first
 * source and the second source, in that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.REGISTER;
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.REGISTER;
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.REGISTER;
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            // The target and a source may name the same register, as in r1 = r1 ^ r2; each one is
            // looked up independently.
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue);
            var source1 = _regSvr.GetRegisterByName(SourceOp1.RegisterValue);
            var source2 = _regSvr.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("M_QCI_VarXorVar", FirmwareApi.Var4Bit, target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), source1.Page.AsExpression(), SourceOp1.RegisterValue.AsExpression(), source2.Page.AsExpression(), SourceOp2.RegisterValue.AsExpression());
        }
    }
}
