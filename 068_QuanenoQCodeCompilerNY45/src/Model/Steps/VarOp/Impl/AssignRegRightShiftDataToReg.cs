/*
 * Emits Ri_Rj_RShift_Data, a right shift of one register by an immediate Data operand into another
 * register. Both registers are looked up through IRegisterService for their pages and emitted as
 * page then name, with the number last. The class derives from AbstractBinaryOperandAssignCommand
 * rather than the commutative base and names Data explicitly as the required second source type.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRegRightShiftDataToReg : AbstractBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Data;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue);
            var srcOp1Reg = sr.GetRegisterByName(SourceOp1.RegisterValue);
            #endregion
            // Five arguments: destination page and name, source page and name, then the number.
            return new NyasmCommand("Ri_Rj_RShift_Data",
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
