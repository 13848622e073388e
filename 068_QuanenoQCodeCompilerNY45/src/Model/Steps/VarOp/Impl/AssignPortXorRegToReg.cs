/*
 * Produces the Nyasm command Ri_Px_XOR_Rj for assigning a port XOR a register into a register. The
 * Required*Type properties ask for a register target, a port first source and a register second
 * source. Codegen looks up both registers through IRegisterService so that each can be preceded by
 * its page. It lists target page and name, the port, and source page and name. It then applies
 * AppendPrecharge before building the command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [REG] = [PORT] XOR [REG]
    /// </summary>
    internal class AssignPortXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeBinaryOperandAssignCommand

        /// <summary>
        ///     生成操作码
        /// </summary>
        /// <param name="provider">服务提供者</param>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Two lookups are needed because target and second source are separate registers that
            // may be on different pages.
            var t = registerService.GetRegisterByName(TargetOp.RegisterValue );
            var s2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);
            var nyasmExpressions = new NyasmExpressionCollection();
            // The operand order is target page, target name, port, source page, source name; the
            // port sits between the two register pairs.
            nyasmExpressions.Add(
                CodegenHelper.AsPageExpression(t.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(s2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );

            return new NyasmCommand("Ri_Px_XOR_Rj",
                AppendPrecharge(nyasmExpressions, provider)
            );
        }

        #region Overrides of AbstractCommutativeBinaryOperandCommand

        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type
        {
            get;
        } = SymbolType.Register;

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Register;

        #endregion

        #endregion
    }
}
