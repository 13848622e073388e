/*
 * Reports reserved words in pin statements that the chip family does not support, either as whole
 * options or as particular option values. The constructor builds two provider chains from the chip
 * body's family. Apply then asks each chain for its reserved words and searches every set pin's
 * statement for them through IoValidateRuleHelper. For NY5, the value chain also gets an
 * open-drain provider when the chip lacks the OPENDRAIN function.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    class PinOptionValidateRule : IIoValidatorRule
    {
        private INotSupportedOptionProvider optionProvider;
        private INotSupportedOptionValueProvider optionValueProvider;

        public PinOptionValidateRule(IMicronMaskRom body)
        {
            // Both chains are built once here, so a rule instance is bound to one chip body; any
            // family other than NY4 or NY5 throws ArgumentException during construction.
            this.optionProvider = createOptionProvider(body);
            this.optionValueProvider = createOptionValueProvider(body);
        }

        public void Apply(NY45IoSetting setting, IErrorCollect ec)
        {
            foreach (var p in setting.Pins)
            {
                if (setting.IsPinSet(p.Name))
                {
                    // Every unsupported word found in the pin statement produces its own
                    // NOT_SUPPORTED_OPTION_IN_PIN_STATEMENT error.
                    foreach (var id in this.optionProvider.ReservedWords)
                    {
                        var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, p.Name, id);
                        if (location != Location.NO_LOCATION)
                        {
                            ec.Add(location, QCodeErrorId.NOT_SUPPORTED_OPTION_IN_PIN_STATEMENT,
                                ReservedWordIdHelper.GetKeyword(id, SectionId.IO)
                            );
                        }
                    }

                    // Each tuple pairs the word searched for (Item1) with a second word (Item2);
                    // the INVALID_OPTION_VALUE message lists Item2's keyword first and then
                    // Item1's.
                    foreach (var tuple in this.optionValueProvider.ReservedWords)
                    {
                        var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, p.Name, tuple.Item1);
                        if (location != Location.NO_LOCATION)
                        {
                            ec.Add(location, QCodeErrorId.INVALID_OPTION_VALUE,
                                ReservedWordIdHelper.GetKeyword(tuple.Item2, SectionId.IO),
                                ReservedWordIdHelper.GetKeyword(tuple.Item1, SectionId.IO)
                            );
                        }
                    }


                    // Modes other than Input, Output and Low fall through with no further check.
                    switch (setting.SettingOf(p.Name).Mode)
                    {
                        case PinMode.Input:
                            validateAsInput(setting, p.Name, ec);
                            break;
                        case PinMode.Output:
                        case PinMode.Low:
                            validateAsOutput(setting, p.Name, ec);
                            break;
                    }

                }
            }
        }

        private void validateAsInput(NY45IoSetting ioSetting, PinName name, IErrorCollect ec)
        {
        }

        private void validateAsOutput(NY45IoSetting ioSetting, PinName name, IErrorCollect ec)
        {
        }

        private INotSupportedOptionProvider createOptionProvider(IMicronMaskRom body) {
            switch (body.Family) {
                case ChipFamily.NY4:
                    return new NotSupportedOptionProviderChain().Add(new NY4NotSupportedOptionProvider());
                case ChipFamily.NY5:
                    return new NotSupportedOptionProviderChain().Add(new NY5NotSupportedOptionProvider());
                default:
                    throw new ArgumentException("not supported family");
            }
        }

        private INotSupportedOptionValueProvider createOptionValueProvider(IMicronMaskRom body)
        {
            switch (body.Family)
            {
                case ChipFamily.NY4:
                    return new NotSupportedOptionValueProviderChain().Add(new NY4NotSupportedOptionValueProvider());
                case ChipFamily.NY5:
                    var chain = new NotSupportedOptionValueProviderChain().Add(new NY5NotSupportedOptionValueProvider());
                    // The open-drain provider is added only when the chip lacks OPENDRAIN, so the
                    // words it provides are reported only on such chips.
                    if (!body.Supports(HardwareFunction.OPENDRAIN)) {
                        chain.Add(new NY5OpenDrainOptionValueProvider());
                    }
                    return chain;
                default:
                    throw new ArgumentException("not supported family");
            }
        }
    }

    /// <summary>
    /// Combines several providers into one by concatenating their reserved words in the order the
    /// providers were added; Add returns the chain so calls can be strung together.
    /// </summary>
    class NotSupportedOptionProviderChain : INotSupportedOptionProvider
    {
        public NotSupportedOptionProviderChain Add(INotSupportedOptionProvider provider)
        {
            this.providers.Add(provider);
            return this;
        }

        public IEnumerable<ReservedWordId> ReservedWords
        {
            // A word returned by two providers appears twice here, and Apply then reports it
            // twice.
            get { return this.providers.SelectMany(o => o.ReservedWords); }
        }

        private List<INotSupportedOptionProvider> providers = new List<INotSupportedOptionProvider>();
    }
}
