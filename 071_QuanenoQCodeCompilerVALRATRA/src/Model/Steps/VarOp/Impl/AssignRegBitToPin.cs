/*
 * Compiles writing one bit of a register out to a pin. Validate reports the target pin at its
 * location if the IO info lists it in infrared or speaker mode; pins with no entry pass. Codegen
 * looks up the register's page by its plain name. It then emits M_QCI_VarbtoPxb in the Var4Bit
 * form, with the pin's port and number first and the register's page, name and bit after.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignRegBitToPin : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Pin; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.REGISTER_BIT; }
        }

        /// <summary>
        /// Only the pin being written is checked; the source register has no check here.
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
            var optionService = provider.GetService<IOptionService>();

            // No "l" suffix is added here. AssignReg8BitToPin adds one and emits the same macro
            // with VarMix.
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue);

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_VarbtoPxb",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsExpression(sourceReg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue)
            );
        }
    }
}
