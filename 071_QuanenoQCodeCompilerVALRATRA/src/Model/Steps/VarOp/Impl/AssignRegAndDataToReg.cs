/*
 * Generates the 4-bit M_QCI_VarAndDat macro for an assignment that combines one register and a
 * number into a single register. Matching and operand capture come from
 * AbstractCommutativeBinaryOperandAssignCommand, which reads the three Required type overrides.
 * Codegen looks up pages for the target and the register source.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        /// <summary>
        /// The source register must be a plain Register, not a Register8.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.Register; }
        }
        /// <summary>
        /// The second source is a literal number, so it is emitted without a page.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.NUMBER; }
        }
        /// <summary>
        /// The single target must also be a plain Register.
        /// </summary>
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Register; }
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // Names are looked up as written, with no suffix.
            var target= regService.GetRegisterByName(TargetOp.RegisterValue);
            var source = regService.GetRegisterByName(SourceOp1.RegisterValue);
            // should be 4-bit command
            return new NyasmCommand("M_QCI_VarAndDat",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(target.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(source.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

    }
}
