/*
 * Reports pin statements that use option keywords or option values the IxbeZo body does not
 * support. For each pin that has a statement, every unsupported option word is looked up in that
 * pin's statement and reported as NotSupportedPinOption. Every unsupported value is reported as
 * NotSupportedPinOptionValue. The two provider chains join the lists of the providers added to
 * them, in the order they were added.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.QCode.Compiler.IxbeZo.Validators {
    /// <summary>
    /// 此類別用來驗證是否有使用到特定Option的Pin腳
    /// </summary>
    internal class PinOptionValidateRule : IIoValidatorRule {
        private INotSupportedOptionProvider optionProvider;
        private INotSupportedOptionValueProvider optionValueProvider;

        /// <summary>
        /// The body argument is not read; the chains always hold just the IxbeZo providers.
        /// </summary>
        public PinOptionValidateRule(IMicronMaskRom body) {
            optionProvider = new NotSupportedOptionProviderChain()
                .Add(new IxbeZoNotSupportedOptionProvider()
            );
            optionValueProvider = new NotSupportedOptionValueProviderChain()
                .Add(new IxbeZoNotSupportedOptionValueProvider()
            );
        }

        public void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider) {
            foreach (var pin in setting.Pins) {
                // Pins without their own statement are skipped, so unsupported words can only be
                // found on pins that were written out.
                if (!setting.IsPinSet(pin.Name)) {
                    continue;
                }
                // Each word found produces its own error. A pin statement holding both OPT_ENABLE
                // and OPT_DISABLE gets two errors.
                foreach (var id in optionProvider.ReservedWords) {
                    var loc = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin.Name, id);
                    // NO_LOCATION is the sign that the word does not appear in this pin's
                    // statement.
                    if (loc != Location.NO_LOCATION) {
                        ec.Add(loc, QCodeErrorId.NotSupportedPinOption, ReservedWordIdHelper.GetKeyword(id, SectionId.IO));
                    }

                }

                foreach (var tuple in optionValueProvider.ReservedWords) {
                    // Only Item1, the value word, is searched for. Item2 is used only to name the
                    // option the value belongs to in the message.
                    var loc = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin.Name, tuple.Item1);
                    if (loc != Location.NO_LOCATION) {
                        // The value's option keyword comes first in the message, then the value
                        // keyword. For example, a statement containing OPT_HIGH gives the keyword
                        // of OPT_STATUS followed by that of OPT_HIGH.
                        ec.Add(loc, QCodeErrorId.NotSupportedPinOptionValue, ReservedWordIdHelper.GetKeyword(tuple.Item2, SectionId.IO), ReservedWordIdHelper.GetKeyword(tuple.Item1, SectionId.IO));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Combining multiple instances of INotSupportedOptionProvider into one.
    /// </summary>
    internal class NotSupportedOptionProviderChain : INotSupportedOptionProvider {
        List<INotSupportedOptionProvider> providers = new List<INotSupportedOptionProvider>();

        public NotSupportedOptionProviderChain Add(INotSupportedOptionProvider provider) {
            providers.Add(provider);
            // Returning the chain itself lets providers be added in one fluent expression, as the
            // rule's constructor does.
            return this;
        }

        public IEnumerable<ReservedWordId> ReservedWords {
            get {
                // SelectMany is lazy, so the list is built again on each enumeration and includes
                // providers added after this property was read.
                return providers.SelectMany((o) => o.ReservedWords);
            }
        }
    }

    /// <summary>
    /// Combining multiple instances of INotSupportedOptionValueProvider into one.
    /// </summary>
    internal class NotSupportedOptionValueProviderChain : INotSupportedOptionValueProvider {
        List<INotSupportedOptionValueProvider> providers = new List<INotSupportedOptionValueProvider>();

        public NotSupportedOptionValueProviderChain Add(INotSupportedOptionValueProvider provider) {
            providers.Add(provider);
            return this;
        }

        public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords {
            get {
                return providers.SelectMany((o) => o.ReservedWords);
            }
        }
    }

    internal class IxbeZoNotSupportedOptionProvider : INotSupportedOptionProvider {
        public IEnumerable<ReservedWordId> ReservedWords {
            get {
                return new ReservedWordId[] {
                    ReservedWordId.OPT_ENABLE ,
                    ReservedWordId.OPT_DISABLE 
                };
            }
        }
    }

    internal class IxbeZoNotSupportedOptionValueProvider : INotSupportedOptionValueProvider {
        public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords {
            get {
                // Each pair is (value, option it is rejected for). OPT_OPEN_DRAIN is rejected as
                // an OPT_OUTPUT value, and the rest as OPT_STATUS values.
                return new Tuple<ReservedWordId, ReservedWordId>[] {
                    Tuple.Create(ReservedWordId.OPT_OPEN_DRAIN, ReservedWordId.OPT_OUTPUT),
                    Tuple.Create(ReservedWordId.OPT_HIGH, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_LOW, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_FLOATING, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_PULLDOWN, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_PULLHIGH, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_PULLHIGH_5V, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_PULLHIGH_3V, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_PULLHIGH_1V, ReservedWordId.OPT_STATUS),
                    Tuple.Create(ReservedWordId.OPT_INPUT, ReservedWordId.OPT_STATUS),
                };
            }
        }
    }
}
