/*
 * XORs a 4-bit register with a number into a 4-bit register. It uses the same XOR-with-data
 * command as the 8-bit variant, with the 4-bit mode flag and page lookups by plain name. Codegen
 * reads the register from SourceOp1 and the number from SourceOp2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.REGISTER;
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.REGISTER;
        public override SymbolType RequiredSourceOp2Type { get; }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            // The target and the first source each get their own page, since the two may differ.
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue);
            var source1 = _regSvr.GetRegisterByName(SourceOp1.RegisterValue);
            return new NyasmCommand("M_QCI_VarXorDat", FirmwareApi.Var4Bit, target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), source1.Page.AsExpression(), SourceOp1.RegisterValue.AsExpression(), SourceOp2.NumberValue.AsExpression());
        }
    }
}
