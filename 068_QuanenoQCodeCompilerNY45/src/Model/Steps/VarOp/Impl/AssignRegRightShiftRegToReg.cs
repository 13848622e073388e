/*
 * Emits Ri_Rj_RShift_Rk, a right shift of one register by another into a third, all plain
 * registers. Each register is looked up through IRegisterService for its page. The six arguments
 * are page-name pairs in the order destination, first source, second source. It derives from
 * AbstractBinaryOperandAssignCommand rather than the commutative base used by Ri_Rj_OR_Rk.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRegRightShiftRegToReg : AbstractBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue);

            var srcOp1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue);

            var srcOp2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue);

            #endregion
            // Keep SourceOp1's pair before SourceOp2's, matching Rj before Rk in the command name.
            return new NyasmCommand("Ri_Rj_RShift_Rk",
                                    CodegenHelper.AsPageExpression(destReg.Page),
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsPageExpression(srcOp1Reg.Page),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),

                                    CodegenHelper.AsPageExpression(srcOp2Reg.Page),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        #endregion
    }
}
