/*
 * Rejects pin options and option values that the NY7 target does not support. For each pin set in
 * the IO setting, it searches that pin's statement for every reserved word from two provider
 * chains and reports each word it finds. The constructor builds both chains, adding only the NY7
 * providers.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class PinOptionValidateRule : IIoValidatorRule
    {
        INotSupportedOptionProvider optionProvider;
        INotSupportedOptionValueProvider optionValueProvider;
        public PinOptionValidateRule(IMicronMaskRom body)
        {
            this.optionProvider = new NotSupportedOptionProviderChain()
                .Add(new NY7NotSupportedOptionProvider());
            this.optionValueProvider = new NotSupportedOptionValueProviderChain()
                .Add(new NY7NotSupportedOptionValueProvider());
        }
        
        public void Apply(NY7IoSetting setting, IErrorCollect ec)
        {
            foreach (var pin in setting.Pins)
            {
                // Only pins that have a setting are searched.
                if (setting.IsPinSet(pin.Name))
                {
                    //option
                    foreach (var item in optionProvider.ReservedWords)
                    {
                        var l = IoSyntaxHelper.FindReservedIdLocationOfPinStatement(setting, pin.Name, item);
                        // NO_LOCATION means the word does not occur in this pin's statement.
                        if (l != Location.NO_LOCATION)
                        {
                            ec.Add(l, QCodeErrorId.IoOptionNotSupported, item.GetKeyword(SectionId.IO_PIN));
                        }
                    }
                    //value
                    foreach (var item in optionValueProvider.ReservedWords)
                    {
                        // The search uses only Item1, the rejected value word.
                        var l = IoSyntaxHelper.FindReservedIdLocationOfPinStatement(setting, pin.Name, item.Item1);
                        if (l != Location.NO_LOCATION)
                        {
                            // The message gets the option keyword (Item2) and the rejected value
                            // (Item1), both in IO_PIN section keyword form.
                            ec.Add(l, QCodeErrorId.OptionValueNotMatchReservedValue, item.Item2.GetKeyword(SectionId.IO_PIN), item.Item1.GetKeyword(SectionId.IO_PIN));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Add returns the chain itself so calls can be chained. ReservedWords concatenates the
    /// providers' lists in the order they were added, and it is evaluated anew on each enumeration.
    /// </summary>
    class NotSupportedOptionProviderChain : INotSupportedOptionProvider
    {
        public NotSupportedOptionProviderChain Add(INotSupportedOptionProvider provider)
        {
            providers.Add(provider);
            return this;
        }
        List<INotSupportedOptionProvider> providers = new List<INotSupportedOptionProvider>();
        public IEnumerable<ReservedWordId> ReservedWords
        {
            get
            {
                return providers.SelectMany(o => o.ReservedWords);
            }
        }
    }

    class NotSupportedOptionValueProviderChain : INotSupportedOptionValueProvider
    {
        public NotSupportedOptionValueProviderChain Add(INotSupportedOptionValueProvider provider)
        {
            providers.Add(provider);
            return this;
        }
        List<INotSupportedOptionValueProvider> providers = new List<INotSupportedOptionValueProvider>();
        public IEnumerable<System.Tuple<ReservedWordId, ReservedWordId>> ReservedWords
        {
            get
            {
                return providers.SelectMany(o => o.ReservedWords);
            }
        }
    }

    /// <summary>
    /// Marks the weak pull-down and weak pull-up options as unsupported.
    /// </summary>
    class NY7NotSupportedOptionProvider : INotSupportedOptionProvider
    {
        public IEnumerable<ReservedWordId> ReservedWords
        {
            get
            {
                return new[]
                {
                    ReservedWordId.WEAK_PULLDOWN,//weak pulldown
					ReservedWordId.WEAK_PULLUP,//weak pullup
				};
            }
        }
    }

    /// <summary>
    /// Pairs of a rejected value and the option word used in the message. Example:
    /// KEYDETECT_MODE_TOUCH found in a pin statement is reported with KEYDETECT_MODE.
    /// </summary>
    class NY7NotSupportedOptionValueProvider : INotSupportedOptionValueProvider
    {
        public IEnumerable<System.Tuple<ReservedWordId, ReservedWordId>> ReservedWords
        {
            get
            {
                return new[]
                {
                    System.Tuple.Create(ReservedWordId.KEYDETECT_MODE_TOUCH, ReservedWordId.KEYDETECT_MODE),
                    System.Tuple.Create(ReservedWordId.KEYDETECT_MODE_DOME, ReservedWordId.KEYDETECT_MODE),
                    System.Tuple.Create(ReservedWordId.KEYDETECT_MODE_FLEX, ReservedWordId.KEYDETECT_MODE),

                    System.Tuple.Create(ReservedWordId.KEYLOAD_MODE_TOUCH, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.KEYLOAD_MODE_DOME, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.KEYXOR_MODE_TOUCH, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.KEYXOR_MODE_DOME, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.KEYXOR_MODE_FLEX, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.PULLDOWN_MODE_SINGLE, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.PULLDOWN_MODE_MULTIPLE, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.PULLDOWN_MODE_ALL, ReservedWordId.PULLDOWN_MODE),
                    System.Tuple.Create(ReservedWordId.PULLDOWN_MODE_HOLD, ReservedWordId.PULLDOWN_MODE),
                };
            }
        }
    }
}
