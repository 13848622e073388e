/*
 * XORs two 8-bit registers into a third by emitting the XOR-of-variables command in 8-bit mode.
 * Each of the three registers is resolved to a page separately, so they can lie on different
 * pages. The command lists page then name for the target, then the first source, then the second
 * source.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignReg8XorReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.REGISTER8;
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.REGISTER8;
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.REGISTER8;
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            // Lookups use the l-suffixed names, so r0 is looked up as r0l, while the command
            // receives the plain names.
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue + "l");
            var source1 = _regSvr.GetRegisterByName(SourceOp1.RegisterValue + "l");
            var source2 = _regSvr.GetRegisterByName(SourceOp2.RegisterValue + "l");
            return new NyasmCommand("M_QCI_VarXorVar", FirmwareApi.Var8Bit, target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), source1.Page.AsExpression(), SourceOp1.RegisterValue.AsExpression(), source2.Page.AsExpression(), SourceOp2.RegisterValue.AsExpression());
        }
    }
}
