/*
 * Produces the Nyasm command Px_Py_XOR_Ri for assigning a port XOR a register into a port. The
 * Required*Type properties set the target and first source to ports and the second source to a
 * register. Codegen resolves the second source's register through IRegisterService to get its
 * page. It lists target port, source port, register page and register name. It then passes the
 * collection through AppendPrecharge before wrapping it in the command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [PORT] = [PORT] XOR [REG]
    /// </summary>
    internal class AssignPortXorRegToPort : AbstractCommutativeBinaryOperandAssignCommand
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

            // The register is the only operand with a page, so it is the only lookup; both ports
            // are emitted by value alone.
            var s2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);
            var nyasmExpressions = new NyasmExpressionCollection();
            // The operand order is target port, source port, then register page and name; the page
            // is placed immediately before the name it belongs to.
            nyasmExpressions.Add(
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(s2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
            );

            return new NyasmCommand("Px_Py_XOR_Ri", AppendPrecharge(nyasmExpressions, provider));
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
        } = SymbolType.Port;

        #endregion

        #endregion
    }
}
