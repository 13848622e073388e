/*
 * Emits Ri_Px_OR_Data, storing into a register from a port source and an immediate number. Only
 * the destination register needs a page lookup through IRegisterService. Its page and name come
 * first, then the port value and the number. AppendPrecharge receives this four-entry collection
 * before the command is built.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var dest = sr.GetRegisterByName(TargetOp.RegisterValue);

            // The order of the Add arguments is the operand order the emitted command receives, so
            // it must stay destination, port, number.
            var prg = new NyasmExpressionCollection();


            prg.Add(CodegenHelper.AsPageExpression(dest.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                    CodegenHelper.AsExpression(SourceOp2.NumberValue));

            return new NyasmCommand("Ri_Px_OR_Data", AppendPrecharge(prg,provider));
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        #endregion
    }
}
