/*
 * Emits Ri_Px_SUB_Data, storing into a register from a port source and an immediate number. Its
 * operand layout matches AssignPortOrDataToReg: destination page and name, then port, then number.
 * It derives from AbstractBinaryOperandAssignCommand rather than the commutative base.
 * AppendPrecharge extends the collection before the command is built.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortSubDataToReg : AbstractBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        /// <summary>
        /// Without an initializer this returns SymbolType's default value; the second source is
        /// read only through NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var dest = sr.GetRegisterByName(TargetOp.RegisterValue);

            var prg = new NyasmExpressionCollection();


            prg.Add(CodegenHelper.AsPageExpression(dest.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                    CodegenHelper.AsExpression(SourceOp2.NumberValue));

            return new NyasmCommand("Ri_Px_SUB_Data", AppendPrecharge(prg,provider));
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        #endregion
    }
}
