/*
 * Emits a port XOR register whose result is stored in a 4-bit register, with registers looked up
 * by their plain names. Codegen reads the port from SourceOp1 and the register from SourceOp2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPortXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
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
        } = SymbolType.REGISTER;
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            var target1 = _regSvr.GetRegisterByName(TargetOp.RegisterValue);
            var target2 = _regSvr.GetRegisterByName(SourceOp2.RegisterValue);
            // Arguments are the target's page and name, the source port, then the second source's
            // page and name. Each register carries its own page, because the target and the source
            // may sit on different pages.
            return new NyasmCommand("M_QCI_PxXorVar", target1.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), SourceOp1.PortValue.AsExpression(), target2.Page.AsExpression(), SourceOp2.RegisterValue.AsExpression());
        }
    }
}
