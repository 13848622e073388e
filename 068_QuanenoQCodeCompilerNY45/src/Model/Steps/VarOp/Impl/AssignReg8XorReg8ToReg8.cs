/*
 * Produces the Nyasm command Xi_Xj_XOR_Xk for assigning the XOR of two RegisterBit8 operands into
 * a third. All three operands are required to be RegisterBit8, and each is split into high and low
 * halves. Codegen resolves six register names, the "h" and "l" forms of target, first source and
 * second source, through IRegisterService to get their pages. It emits twelve operands: page and
 * uppercase name for each half, with high before low, in the order target, first source, second
 * source.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [REG8BIT] = [REG8BIT] XOR [REG8BIT]
    /// </summary>
    internal class AssignReg8XorReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeBinaryOperandCommand

        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.RegisterBit8;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.RegisterBit8;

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

            // The lowercase-suffixed lookups only supply pages. A target named "A" is looked up as
            // "Ah" and "Al" but emitted as "AH" and "AL".
            var t0 = registerService.GetRegisterByName(TargetOp.RegisterValue+"h");
            var t1 = registerService.GetRegisterByName(TargetOp.RegisterValue+"l");
            var s0 = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var s1 = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");
            // The second source gets its own pair of lookups because its halves may sit on pages
            // different from the target's and first source's.
            var k0 = registerService.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var k1 = registerService.GetRegisterByName(SourceOp2.RegisterValue + "l");
            // Unlike the port-based XOR commands, the operands go straight into the command with
            // no AppendPrecharge call.
            return new NyasmCommand("Xi_Xj_XOR_Xk",
                CodegenHelper.AsPageExpression(t0.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(t1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(s0.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(s1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(k0.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(k1.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L")
            );
        }

        #endregion
    }
}
