/*
 * Copies a port's value into a 4-bit register by emitting a port-to-variable command. Its
 * arguments are the register's page, the register name, the port and a constant 0.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPortToReg : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }
        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.PORT; }
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _regSvr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            // Plain registers are looked up by their own name, without the l suffix that the 8-bit
            // variants add.
            var reg = _regSvr.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("M_QCI_PxToVar", FirmwareApi.Var4Bit, reg.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), SourceOp.PortValue.AsExpression(), 0.AsExpression());
        }
    }
}
