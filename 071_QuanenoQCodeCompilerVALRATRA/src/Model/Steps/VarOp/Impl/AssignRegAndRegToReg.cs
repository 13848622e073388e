/*
 * Generates the 4-bit M_QCI_VarAndVar macro for an assignment that combines two registers into a
 * third. Operand matching and capture come from AbstractCommutativeBinaryOperandAssignCommand,
 * driven by the Required type overrides, and this class supplies only code generation. Codegen
 * fetches a page for each of the three registers.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        /// <summary>
        /// All three Required types are Register, so any Register8 or number operand prevents a
        /// match.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.Register; }
        }
        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.Register; }
        }
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Register; }
        }
        /// <summary>
        /// TargetOp, SourceOp1 and SourceOp2 are set by the base class before this runs.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            var target = regService.GetRegisterByName(TargetOp.RegisterValue);
            var source1 = regService.GetRegisterByName(SourceOp1.RegisterValue);
            // Each register is looked up by its exact name, so each page comes from the register
            // service rather than from the operand.
            var source2 = regService.GetRegisterByName(SourceOp2.RegisterValue);
            // should be 4-bit command
            // Macro_QCI_VarAndVar( 4/8 Byte /4 bit, Page0, dVALA, Page0, VALB, Page0, VALC)
            return new NyasmCommand("M_QCI_VarAndVar",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(target.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(source1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(source2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

    }
}
