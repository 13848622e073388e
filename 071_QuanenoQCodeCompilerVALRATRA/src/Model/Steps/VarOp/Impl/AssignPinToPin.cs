/*
 * Compiles copying one pin's level to another pin. Validate checks only the target pin and reports
 * it if the IO info lists that pin in infrared or speaker mode. Codegen emits M_QCI_PybToPxb with
 * the target port and pin, followed by the source port and pin.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPinToPin : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Pin; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.Pin; }
        }

        /// <summary>
        /// The source pin is never looked up, so only the pin being written can raise the
        /// configured-pin error.
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // does the pin already being configure.
            var pinConfig = provider.GetService<INY7IoInfo>().Pins.FirstOrDefault(p => p.Port == TargetOp.PinValue.Port && p.Feet == TargetOp.PinValue.Feet);

            // exclude those are already configure
            if (pinConfig != null && (pinConfig.Mode == Quaneno.QCode.PinMode.Infrared || pinConfig.Mode == Quaneno.QCode.PinMode.Speaker))
                ec.Add(TargetOp.Location, QCodeErrorId.CannotSetupAlreadyConfiguredPin, pinConfig.ToString());
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            // Port and pin values are passed unconverted, unlike the M_STC commands elsewhere,
            // which subtract PA from the port.
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_PybToPxb",
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet)
            );
        }
    }
}
