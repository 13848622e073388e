/*
 * Emits the SUB command Ri_Data_SUB_Rj for a plain-register destination, an immediate number as
 * the first source and a plain register as the second. Each register contributes its page, found
 * through IRegisterService, followed by its own unsuffixed name as the address. The number goes
 * between destination and source, in operand order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignDataSubRegToReg : AbstractBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand
        
        /// <summary>
        /// Without an initializer this yields SymbolType's default value; SourceOp1 is only read as
        /// NumberValue.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; }
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var sr = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();
            #region Gen Reg Addr

            var destReg = sr.GetRegisterByName(TargetOp.RegisterValue);
            var srcOp2Reg = sr.GetRegisterByName(SourceOp2.RegisterValue);
            #endregion

            return new NyasmCommand("Ri_Data_SUB_Rj",
                CodegenHelper.AsPageExpression(destReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.NumberValue),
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
