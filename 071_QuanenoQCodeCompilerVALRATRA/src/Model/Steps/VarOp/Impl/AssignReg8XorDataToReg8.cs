/*
 * XORs an 8-bit register with a number and stores the result in an 8-bit register. It emits the
 * same XOR-with-data command as the 4-bit variant, but with the 8-bit mode flag. Codegen reads the
 * register from SourceOp1 and the number from SourceOp2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignReg8XorDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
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
        } = SymbolType.NUMBER;
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            // Both pages are looked up through the l-suffixed names, so r3 resolves as r3l, while
            // the command receives the plain names.
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue + "l");
            var source1 = _regSvr.GetRegisterByName(SourceOp1.RegisterValue + "l");
            return new NyasmCommand("M_QCI_VarXorDat", FirmwareApi.Var8Bit, target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), source1.Page.AsExpression(), SourceOp1.RegisterValue.AsExpression(), SourceOp2.NumberValue.AsExpression());
        }
    }
}
