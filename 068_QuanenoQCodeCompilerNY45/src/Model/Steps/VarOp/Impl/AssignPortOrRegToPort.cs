/*
 * Emits Px_Py_OR_Ri, storing into a port from a port and a register. Only the register source is
 * looked up through IRegisterService, to supply the page that precedes its name; the two ports go
 * first as bare values. The resulting four expressions pass through AppendPrecharge, like the
 * other port commands here.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortOrRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            // Looked up before the collection is built because its Page is the third argument.
            var srcOp2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue);

            var prg = new NyasmExpressionCollection();

            prg.Add(CodegenHelper.AsExpression(TargetOp.PortValue),
                    CodegenHelper.AsExpression( SourceOp1.PortValue),
                    CodegenHelper.AsPageExpression(srcOp2Reg.Page),
                    CodegenHelper.AsExpression(SourceOp2.RegisterValue));

            return new NyasmCommand("Px_Py_OR_Ri", AppendPrecharge(prg, provider));
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        #endregion
    }
}
