/*
 * Produces the Nyasm command Ri_Rj_XOR_Rk for assigning the XOR of two registers into a third. All
 * three Required*Type properties are Register. Codegen looks up target, first source and second
 * source through IRegisterService, one lookup each, for their pages. It emits six operands, a page
 * followed by a name for each register, in target, first source, second source order. The operands
 * are passed straight to the command without AppendPrecharge.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [REG] = [REG] XOR [REG]
    /// </summary>
    internal class AssignRegXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeBinaryOperandCommand

        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Register;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.Register;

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

            // Each of the three operands is resolved on its own, even when two name the same
            // register, so every name in the output is preceded by its own page.
            var t = registerService.GetRegisterByName(TargetOp.RegisterValue );
            var s1 = registerService.GetRegisterByName(SourceOp1.RegisterValue );
            var s2 = registerService.GetRegisterByName(SourceOp2.RegisterValue );
            // The order is target page and name, first source page and name, second source page
            // and name.
            return new NyasmCommand("Ri_Rj_XOR_Rk",
                CodegenHelper.AsPageExpression(t.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(s1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(s2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
            );
        }

        #endregion
    }
}
