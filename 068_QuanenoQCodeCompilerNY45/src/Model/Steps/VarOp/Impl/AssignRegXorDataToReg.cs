/*
 * Produces the Nyasm command Ri_Rj_XOR_Data for assigning a register XOR a number into a register.
 * The Required*Type properties ask for a register target and a register first source. Codegen
 * looks up both registers through IRegisterService for their pages. It emits target page and name,
 * source page and name, and then the number. No precharge step is appended.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [REG] = [REG] XOR [DATA]
    /// </summary>
    internal class AssignRegXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeBinaryOperandCommand

        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Register;

        /// <summary>
        /// Has no initialiser, so it holds default(SymbolType); only the first source and target
        /// types are set explicitly.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Register;

        #endregion

        #region Overrides of AbstractCommutativeBinaryOperandAssignCommand

        /// <summary>
        ///     生成操作码
        /// </summary>
        /// <param name="provider">服务提供者</param>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Target and first source are looked up separately because they may be different
            // registers on different pages.
            var t = registerService.GetRegisterByName(TargetOp.RegisterValue );
            var s1 = registerService.GetRegisterByName(SourceOp1.RegisterValue );
            // The operand order is target page, target name, source page, source name, number.
            return new NyasmCommand("Ri_Rj_XOR_Data",
                CodegenHelper.AsPageExpression(t.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(s1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
            );
        }

        #endregion
    }
}
