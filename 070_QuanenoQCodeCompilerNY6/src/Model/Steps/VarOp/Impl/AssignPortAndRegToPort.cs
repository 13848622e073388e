/*
 * Emits M_QCI_PyAndVar for port = port and Reg24 register, in either written order. Its arguments
 * are the target port, the source port, then the register's page and name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignPortAndRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regSrv = provider.GetService<Services.IRegisterService>();

            // Only the source register needs a page lookup, because the target and first source
            // are ports passed by their port values.
            var doReg = regSrv.GetRegisterByName(SourceOp2.RegisterValue);
            return new NyasmCommand("M_QCI_PyAndVar", CodegenHelper.AsExpression(TargetOp.PortValue)
                        , CodegenHelper.AsExpression(SourceOp1.PortValue)
                        , CodegenHelper.AsExpression(doReg.Page)
                        , CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg24;
        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

    }
}
