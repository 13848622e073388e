/*
 * Compiles writing one bit of an 8-bit register out to a pin. Validate reports the target pin when
 * the IO info lists it in infrared or speaker mode. Codegen resolves the source register's page
 * through the name with "l" appended. It then emits M_QCI_VarbtoPxb in the VarMix form, with the
 * pin's port and number first and the register's page, name and bit after.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToPin : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Pin; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        /// <summary>
        /// The pin is the target here, so both the check and its error location use TargetOp.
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
            var regService = provider.GetService<IRegisterService>();
            var optionsService = provider.GetService<IOptionService>();

            // Only the page comes from the "l"-suffixed lookup. The plain register name and the
            // bit index are emitted as given.
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue + "l");

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarbtoPxb",
                FirmwareApi.VarMix,
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsExpression(sourceReg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            );
        }
    }
}
