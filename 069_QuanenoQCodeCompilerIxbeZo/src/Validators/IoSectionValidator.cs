/*
 * Runs a fixed sequence of IO rules over the IxbeZo IO setting, passing each rule the same
 * setting, error collector and service provider so their errors build up in one place in rule
 * order. A private helper maps a pin to its IO statement node by adding the pin's Feet to the
 * first option statement type of its port. For example, Feet 3 on port B gives IO_PB0_OPTION + 3.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.IxbeZo.Validators {
    /// <summary>
    /// 驗證有關於IO比較複雜的規則的主驗證器
    /// </summary>
    internal class IoSectionValidator : IIxbeZoValidator {
        #region IIxbeZoValidator Members
        public void Validate(IErrorCollect ec, IServiceProvider provider) {
            // Only the concrete IxbeZo setting is checked; any other implementation or a missing
            // service skips the whole section.
            var ioInfo = provider.GetService<IIxbeZoIoInfo>() as IxbeZoIoSetting;
            if (ioInfo == null)
                return;

            var optionService = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.Services.IOptionService>();
            // Each rule is built new on every call to Validate. This matters for
            // PinUsageValidateRule, which keeps a per-instance map of pin usages and never clears
            // it. Reusing one instance would carry usages over from a previous run.
            var visitors = new List<IIoValidatorRule>();
            visitors.Add(new NotExistPinValidateRule());
            // The option service's Body is handed to the rule only if it is an IMicronMaskRom;
            // otherwise the rule gets null.
            visitors.Add(new PinOptionValidateRule(optionService.Body as IMicronMaskRom));
            visitors.Add(new EmptyMatrixValidatorRule());
            visitors.Add(new MatrixInputPinsValidateRule());
            visitors.Add(new IxbeZo.Validators.IoRules.InputResistorValidateRule());
            visitors.Add(new PinUsageValidateRule());
            visitors.Add(new IxbeZo.Validators.IoRules.NY5CompatibleRule());
            foreach (var v in visitors) {
                // A rule that throws stops the rules after it from running, because there is no
                // catch here.
                v.Apply(ioInfo, ec, provider);
            }
        }
        #endregion

        private Quaneno.Core.ITextLocation getPinLocation(IxbeZoIoSetting ioSetting, PinName pin) {
            var node = getPinStatementNode(ioSetting, pin);
            return Location.NO_LOCATION;
        }

        private IElement getPinStatementNode(IxbeZoIoSetting ioSetting, PinName pin) {
            switch (pin.Port) {
                case MicronPort.A:
                    return ioSetting.GetStatementNodes((IxbeZoIoStatementType)(IxbeZoIoStatementType.IO_PA0_OPTION + pin.Feet));
                case MicronPort.B:
                    return ioSetting.GetStatementNodes((IxbeZoIoStatementType)(IxbeZoIoStatementType.IO_PB0_OPTION + pin.Feet));
                case MicronPort.C:
                    return ioSetting.GetStatementNodes((IxbeZoIoStatementType)(IxbeZoIoStatementType.IO_PC0_OPTION + pin.Feet));
                case MicronPort.D:
                    return ioSetting.GetStatementNodes((IxbeZoIoStatementType)(IxbeZoIoStatementType.IO_PD0_OPTION + pin.Feet));
                case MicronPort.E:
                    return ioSetting.GetStatementNodes((IxbeZoIoStatementType)(IxbeZoIoStatementType.IO_PE0_OPTION + pin.Feet));
                case MicronPort.F:
                    return ioSetting.GetStatementNodes((IxbeZoIoStatementType)(IxbeZoIoStatementType.IO_PF0_OPTION + pin.Feet));
                // Any port other than A to F is rejected with an ArgumentException.
                default:
                    throw new ArgumentException("unknown port");
            }
        }
    }
}
