/*
 * Emits Ri_Px_OR_Rj, storing into a register from a port and another register. Both registers are
 * resolved through IRegisterService so that each can be written as a page expression followed by
 * its name, while the port between them is a bare value. The five expressions, destination first,
 * go to AppendPrecharge before the command is formed.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var destR = sr.GetRegisterByName(TargetOp.RegisterValue);
            var src2R = sr.GetRegisterByName(SourceOp2.RegisterValue);

            var prg = new NyasmExpressionCollection();


            // Page precedes name for each register; the port in the middle has no page entry, so
            // the second register's page lands in fourth place.
            prg.Add(CodegenHelper.AsPageExpression(destR.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue),
                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                    CodegenHelper.AsPageExpression(src2R.Page),
                    CodegenHelper.AsExpression(SourceOp2.RegisterValue));

            return new NyasmCommand("Ri_Px_OR_Rj", AppendPrecharge(prg,provider));
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        #endregion
    }
}
