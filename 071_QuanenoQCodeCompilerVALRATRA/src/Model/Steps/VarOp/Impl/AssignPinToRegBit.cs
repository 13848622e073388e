/*
 * Compiles reading a pin into one bit of a register. Validate rejects a source pin that the IO
 * info lists in infrared or speaker mode and reports it at the source location; pins that are not
 * listed, or are in other modes, pass. Codegen looks up the register's page by its plain name. It
 * then emits M_QCI_PxbToVarb in the Var4Bit form, with the page, the register name and the bit
 * index, followed by the pin's port and pin number.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPinToRegBit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.Pin; }
        }

        /// <summary>
        /// Only the source pin is checked; the register target has no IO check.
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // does the pin already being configure.
            var pinConfig = provider.GetService<INY7IoInfo>().Pins.FirstOrDefault(p => p.Port == SourceOp.PinValue.Port && p.Feet == SourceOp.PinValue.Feet);

            // exclude those are already configure
            if (pinConfig != null && (pinConfig.Mode == Quaneno.QCode.PinMode.Infrared || pinConfig.Mode == Quaneno.QCode.PinMode.Speaker))
                ec.Add(SourceOp.Location, QCodeErrorId.CannotSetupAlreadyConfiguredPin, pinConfig.ToString());
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // No "l" suffix is added here. Together with the Var4Bit argument, this is what
            // differs from AssignPinToReg8Bit.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue);

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_PxbToVarb",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet)
            );
        }
    }
}
