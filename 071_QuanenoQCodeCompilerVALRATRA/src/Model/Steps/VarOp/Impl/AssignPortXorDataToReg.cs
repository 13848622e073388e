/*
 * Emits a port XOR number whose result goes into a 4-bit register. Although the base class is for
 * commutative operands, Codegen reads the port from SourceOp1 and the number from SourceOp2, so
 * the operands must be in that order when it runs.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPortXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.REGISTER;
        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.PORT;
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _regSvr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            // Only the target needs a page, because the port and the number are passed directly.
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("M_QCI_PxXorDat", target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), SourceOp1.PortValue.AsExpression(), SourceOp2.NumberValue.AsExpression());
        }
    }
}
