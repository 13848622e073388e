/*
 * Produces the Nyasm command Xi_Xj_XOR_Data for assigning a RegisterBit8 operand XOR a number into
 * a RegisterBit8 operand. Each RegisterBit8 operand is emitted as two halves. Codegen looks up the
 * "h" and "l" names of both target and source through IRegisterService to get four pages. It emits
 * page and uppercase name for target high, target low, source high and source low, then the
 * number. No AppendPrecharge step is applied.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [REG8BIT] = [REG8BIT] XOR [DATA]
    /// </summary>
    internal class AssignReg8XorDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeBinaryOperandCommand

        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.RegisterBit8;

        /// <summary>
        /// Has no initialiser, so it holds default(SymbolType), while the other two Required*Type
        /// properties are set to RegisterBit8.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.RegisterBit8;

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

            // Four lookups are made: the high and low halves of the target and of the first
            // source, for example "Ah" and "Al" for a target named "A".
            var t0 = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var t1 = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");
            var s0 = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var s1 = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");
            // Each half contributes a page followed by its uppercase-suffixed name, high before
            // low. Target comes before source and the number is last, giving nine operands in
            // total.
            return new NyasmCommand("Xi_Xj_XOR_Data",
                CodegenHelper.AsPageExpression(t0.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(t1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(s0.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(s1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
            );
        }

        #endregion
    }
}
