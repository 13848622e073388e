/*
 * Produces the Nyasm command Ri_Px_XOR_Data for assigning a port XOR a number into a register. The
 * Required*Type properties declare a register target and a port as the first source. Codegen looks
 * up the target register through IRegisterService to get its page. It then lists the target page
 * and name, the port and the number. The list is passed through AppendPrecharge before the command
 * is built.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// [REG] = [PORT] XOR [DATA]
    /// </summary>
    internal class AssignPortXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeBinaryOperandCommand

        /// <summary>
        /// Has no initialiser, so it holds default(SymbolType), unlike RequiredSourceOp1Type and
        /// RequiredTargetType below, which are set explicitly.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type
        {
            get;
        }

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

            // Only the target needs a register lookup, because it is the only register operand and
            // its page must precede its name.
            var t = registerService.GetRegisterByName(TargetOp.RegisterValue );
            var nyasmExpressions = new NyasmExpressionCollection();
            // The operand order is target page, target name, port, number; AppendPrecharge
            // receives the collection in this order.
            nyasmExpressions.Add(
                CodegenHelper.AsPageExpression(t.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );

            return new NyasmCommand("Ri_Px_XOR_Data",
                AppendPrecharge(nyasmExpressions, provider)
            );
        }

        public override SymbolType RequiredSourceOp1Type
        {
            get;
        } = SymbolType.Port;

        public override SymbolType RequiredTargetType
        {
            get;
        } = SymbolType.Register;

        #endregion
    }
}
