/*
 * Emits Ri_Rj_OR_Data, storing into a register the result of combining another register with an
 * immediate number. Both registers are resolved through IRegisterService for their pages and
 * written as page followed by their unchanged names. The number is the fifth and last argument.
 * Unlike the port variants, nothing passes through AppendPrecharge.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRegOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;
        /// <summary>
        /// Without an initializer this is SymbolType's default value; SourceOp2 is read only as a
        /// number.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue);
            var srcOp1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue);

            #endregion

            return new NyasmCommand("Ri_Rj_OR_Data", 
                CodegenHelper.AsPageExpression(destReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(srcOp1Reg.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        #endregion
    }
}
