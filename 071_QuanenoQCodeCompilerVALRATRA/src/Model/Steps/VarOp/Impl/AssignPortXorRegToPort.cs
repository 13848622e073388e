/*
 * Emits a port XOR register and writes the result to a port. Codegen reads the port from SourceOp1
 * and the register from SourceOp2, so the operands must be in that order when it runs.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPortXorRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.PORT;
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
            // The second source is the only register here, so its page is the only one looked up;
            // the target and the first source are ports.
            var target2 = _regSvr.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("M_QCI_PyXorVar", TargetOp.PortValue.AsExpression(), SourceOp1.PortValue.AsExpression(), target2.Page.AsExpression(), SourceOp2.RegisterValue.AsExpression());
        }
    }
}
