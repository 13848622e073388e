/*
 * Copies one 8-bit register into another by emitting a variable-to-variable command in 8-bit mode.
 * The page of each register is resolved separately before the command is built.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignReg8ToReg8 : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER8; }
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _regSvr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            // Pages come from the l-suffixed names, so r2 is looked up as r2l, but the command
            // carries the plain names. A constant 0 ends the argument list, as in the 4-bit copy.
            var target = _regSvr.GetRegisterByName(TargetOp.RegisterValue + "l");
            var source = _regSvr.GetRegisterByName(SourceOp.RegisterValue + "l");
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var8Bit, target.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), source.Page.AsExpression(), SourceOp.RegisterValue.AsExpression(), 0.AsExpression());
        }
    }
}
