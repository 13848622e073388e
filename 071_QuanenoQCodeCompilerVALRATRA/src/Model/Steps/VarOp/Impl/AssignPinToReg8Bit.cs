/*
 * Compiles reading a pin into one bit of an 8-bit register. Validate checks the source pin and
 * reports it at the source location when the IO info lists it in infrared or speaker mode. Codegen
 * resolves the register's page through the name with "l" appended. It then emits M_QCI_PxbToVarb
 * in the VarMix form, with the register's page, name and bit, followed by the pin's port and pin
 * number.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignPinToReg8Bit : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8_BIT; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.Pin; }
        }

        /// <summary>
        /// Here the pin is the source, so both the lookup and the error location use SourceOp
        /// rather than TargetOp.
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

            // The page comes from the "l"-suffixed name, while the command carries the plain
            // register name. This file passes VarMix, where AssignPinToRegBit passes Var4Bit for
            // the same macro.
            var targetReg = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_PxbToVarb",
                FirmwareApi.VarMix,
                CodegenHelper.AsExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet)
            );
        }
    }
}
