/*
 * Checks NY4/NY5 IO settings in two ways. Provider classes list the option words and option/value
 * word pairs that each chip does not support, and a chain merges several value providers into one
 * list. PinUsageValidateRule records every way a pin is claimed: by a special function tied to an
 * option, as a direct input or output, or as a matrix input or output. It then reports an error
 * for each claim on any pin that has more than one. Usages gather in an instance dictionary that
 * is never cleared, so each Apply call on the same rule also sees the pins from earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using INode = Quaneno.QCode.Syntax.INode;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    internal class NotSupportedOptionValueProviderChain : INotSupportedOptionValueProvider
    {
        /// <summary>
        /// Returns the chain itself so several providers can be added in one expression.
        /// </summary>
        public NotSupportedOptionValueProviderChain Add(INotSupportedOptionValueProvider provider)
        {
            providers.Add(provider);
            return this;
        }

        public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords
        {
            get
            {
                // Evaluated lazily on enumeration, so providers added later are still included, in
                // insertion order.
                return providers.SelectMany(o => o.ReservedWords);
            }
        }

        List<INotSupportedOptionValueProvider> providers = new List<INotSupportedOptionValueProvider>();
    }

    internal class NY5NotSupportedOptionProvider : INotSupportedOptionProvider
    {
        public IEnumerable<ReservedWordId> ReservedWords
        {
            get
            {
                // No NY5 option words are rejected outright.
                return new ReservedWordId[] { };
            }
        }
    }

    internal class NY5NotSupportedOptionValueProvider : INotSupportedOptionValueProvider
    {
        public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords
        {
            get
            {
                // Pairs place value words under OD_MODE or RESERVED_MODE.
                return new Tuple<ReservedWordId, ReservedWordId>[]{
                Tuple.Create(ReservedWordId.PU_PD,ReservedWordId.OD_MODE), //pu or
                Tuple.Create(ReservedWordId.PU_PD_,ReservedWordId.OD_MODE), //pu or don't care
                Tuple.Create(ReservedWordId.RESERVED_LCD,ReservedWordId.RESERVED_MODE), //LCD 
                Tuple.Create(ReservedWordId.RESERVED_CHECKSUM,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_LCD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_PU,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_PUPD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_CHECKSUM,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_LCD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_PU,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_PUPD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_MI,ReservedWordId.RESERVED_MODE),//mi
            };
            }
        }
    }

    internal class NY5OpenDrainOptionValueProvider : INotSupportedOptionValueProvider
    {
        public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords
        {
            get
            {
                // Holds only the PU_MODE value under OD_MODE, so it can be added to a chain on its
                // own.
                return new Tuple<ReservedWordId, ReservedWordId>[]{
                Tuple.Create(ReservedWordId.PU_MODE,ReservedWordId.OD_MODE),
            };
            }
        }
    }

    internal class NY4NotSupportedOptionProvider : INotSupportedOptionProvider
    {
        public IEnumerable<ReservedWordId> ReservedWords
        {
            get
            {
                return new ReservedWordId[]{
                ReservedWordId.SLOWER_UP_DOWN,
                ReservedWordId.RESERVED_FAST
                };
            }
        }
    }

    internal class NY4NotSupportedOptionValueProvider : INotSupportedOptionValueProvider
    {
        public IEnumerable<Tuple<ReservedWordId, ReservedWordId>> ReservedWords
        {
            get
            {
                // Besides the pairs in the NY5 list, this one adds the PU_MODE values under
                // OD_MODE and the VIH variants under RESERVED_MODE.
                return new Tuple<ReservedWordId, ReservedWordId>[]{
                Tuple.Create(ReservedWordId.PU_PD,ReservedWordId.OD_MODE), //pu or
                Tuple.Create(ReservedWordId.PU_PD_,ReservedWordId.OD_MODE), //pu or don't care
                Tuple.Create(ReservedWordId.PU_MODE,ReservedWordId.OD_MODE), //pu or
                Tuple.Create(ReservedWordId.PU_MODE_,ReservedWordId.OD_MODE), //pu or don't care

                Tuple.Create(ReservedWordId.RESERVED_VIH,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_LCD,ReservedWordId.RESERVED_MODE), //LCD 
                Tuple.Create(ReservedWordId.RESERVED_CHECKSUM,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_LCD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_PU,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_OD_PUPD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_VIH_LCD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_VIH_OD_LCD,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_VIH_OD_PU,ReservedWordId.RESERVED_MODE),
                Tuple.Create(ReservedWordId.RESERVED_VIH_OD_PUPD,ReservedWordId.RESERVED_MODE),
                    
                Tuple.Create(ReservedWordId.RESERVED_MI,ReservedWordId.RESERVED_MODE),//mi
            };
            }
        }
    }

    internal class PinUsageValidateRule : IIoValidatorRule,IIoPinValidatorRule
    {
        /// <summary>
        /// Used only to get the option service when looking up where a special pin was enabled.
        /// </summary>
        IServiceProvider provider;
        public PinUsageValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// All collectors must run before doValidate, which reads the finished usage map.
        /// </summary>
        public void Apply(NY45IoSetting setting, IErrorCollect ec)
        {
            collectSpecialPins(setting);
            collectDirectPins(setting);
            collectMatrixPins(setting);
            doValidate(setting, ec);
        }

        /// <summary>
        /// Same flow for the pin-setting form, whose direct and matrix pins come from dedicated
        /// lists.
        /// </summary>
        public void Apply(NY45IoPinSetting setting, IErrorCollect ec)
        {
            collectSpecialPins(setting);
            collectDirectPins(setting);
            collectMatrixPins(setting);
            doValidate(setting, ec);            
        }

        void doValidate(INY45IoInfo ioinfo, IErrorCollect ec)
        {
            foreach (var key in this.usageItems.Keys)
            {
                // A pin with N > 1 usages yields N errors. For example, a pin used as DIRECT_INPUT
                // and MATRIX_OUTPUT gets one error at the direct location naming MATRIX_OUTPUT,
                // and one at the matrix location naming DIRECT_INPUT.
                if (this.usageItems[key].Count() > 1)
                {
                    foreach (var usage in this.usageItems[key])
                    {
                        // The comparison uses reference equality on UsageData, so only this entry
                        // is excluded. The set merges repeated names, so two other MATRIX_INPUT
                        // claims appear once.
                        var item = new HashSet<string>(this.usageItems[key].Where(f => f!=usage).Select(u => u.Usage.ToString()));
                        var names = String.Join(" / ", item);
                       
                        ec.Add(usage.Location, QCodeErrorId.PIN_IS_USED_MULTIPLE_TIME, key.ToString(), names);
                    }
                }
            }
        }

        private void collectSpecialPins(INY45IoInfo ioinfo)
        {
            // Each tuple carries the usage in Item1 and the pin in Item2. The error location is
            // the option that enabled that function.
            foreach (var pin in ioinfo.ReservedPins)
            {
                safeAddUsage(pin.Item2, pin.Item1, findOptionLocation(pin.Item1));
            }
        }

        private void collectDirectPins(NY45IoSetting ioinfo)
        {
            foreach (var setting in ioinfo.Settings)
            {
                var pin = setting.Item1;
                var conf = setting.Item2;
                // Every pin of the same statement type shares that statement's location.
                IElement e = ioinfo.GetStatementNodes(pin.GetIoStatementType());
                // Any mode other than Input is counted as a direct output.
                if (conf.Mode == PinMode.Input)
                {
                    safeAddUsage(pin, NY45SpecialUsage.DIRECT_INPUT, e.Location);
                }
                else
                {
                    safeAddUsage(pin, NY45SpecialUsage.DIRECT_OUTPUT, e.Location);
                }
            }
        }

        private void collectDirectPins(NY45IoPinSetting ioinfo)
        {
            // Only direct input pins are recorded here, all at the IOPIN_DIRECT statement's
            // location.
            var e = ioinfo.GetStatementNodes(NY45IoStatementType.IOPIN_DIRECT);
            foreach (var setting in ioinfo.DirectInputPins)
            {
                safeAddUsage(setting.Name, NY45SpecialUsage.DIRECT_INPUT, e.Location);
            }
        }

        private void collectMatrixPins(NY45IoSetting ioinfo)
        {
            var e = ioinfo.GetStatementNodes(NY45IoStatementType.IO_MATRIX);
            // A setting without a matrix statement adds no matrix usages.
            if (e == null) { return; }
            var visitor = new MatrixVisitor();

            e.Accept(visitor);

            foreach (var item in visitor.InputPins)
            {
                // Each pin token keeps its own location, so errors point at the exact place in the
                // matrix.
                safeAddUsage(PinName.Get(item.Port, item.Feet), NY45SpecialUsage.MATRIX_INPUT, item.Location);
            }
            foreach (var item in visitor.OutputPins)
            {
                safeAddUsage(PinName.Get(item.Port, item.Feet), NY45SpecialUsage.MATRIX_OUTPUT, item.Location);
            }
        }

        private void collectMatrixPins(NY45IoPinSetting ioinfo)
        {
            var e = ioinfo.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX);
            // Item1 of each matrix pair is taken as the input side and Item2 as the output side.
            // Null, GND and VDD are skipped. Distinct counts a pin once per side, so only a pin on
            // both sides, or one also claimed elsewhere, is reported.
            foreach (var pin in ioinfo.MatrixPins.Select(mpin => mpin.Item1).Where(pin => pin != null && pin != PinName.GND && pin != PinName.VDD).Distinct())
            {
                safeAddUsage(pin, NY45SpecialUsage.MATRIX_INPUT, e.Location);
            }
            foreach (var pin in ioinfo.MatrixPins.Select(mpin => mpin.Item2).Where(pin => pin != null && pin != PinName.GND && pin != PinName.VDD).Distinct())
            {
                safeAddUsage(pin, NY45SpecialUsage.MATRIX_OUTPUT, e.Location);
            }
        }

        private void safeAddUsage(PinName pin, SpecialUsage usage, ITextLocation location)
        {
            // The list is created on a pin's first usage; later usages append to it.
            if (!this.usageItems.ContainsKey(pin))
            {
                this.usageItems[pin] = new List<UsageData>();
            }
            this.usageItems[pin].Add(new UsageData { Usage = usage, Location = location });
        }

        Dictionary<PinName, List<UsageData>> usageItems = new Dictionary<PinName, List<UsageData>>();

        /// <summary>
        /// Maps a special usage to the option statement that caused it, so an error points there.
        /// IR_RX prefers SC_IR_SYNC_MODE when that option is set, and otherwise uses SC_IR_MODE.
        /// RESET prefers RESET_LOW, and otherwise uses RESET_HIGH.
        /// </summary>
        private ITextLocation findOptionLocation(SpecialUsage usage)
        {
            var optionSvc = provider.GetService<IOptionService>();

            if (usage == NY45SpecialUsage.IR_RX)
            {
                if (optionSvc.IsOptionSet(OptionId.SC_IR_SYNC_MODE))
                {
                    return optionSvc.GetOptionLocation(OptionId.SC_IR_SYNC_MODE);
                }
                else
                {
                    return optionSvc.GetOptionLocation(OptionId.SC_IR_MODE);
                }
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return optionSvc.GetOptionLocation(OptionId.SC_IR_MODE);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                if (optionSvc.IsOptionSet(OptionId.RESET_LOW))
                {
                    return optionSvc.GetOptionLocation(OptionId.RESET_LOW);
                }
                else
                {
                    return optionSvc.GetOptionLocation(OptionId.RESET_HIGH);
                }
            }
            else if (usage == NY45SpecialUsage.OSCILLATOR)
            {
                return optionSvc.GetOptionLocation(OptionId.CLOCK);
            }
            else if (usage == NY45SpecialUsage.SC_IR_DATA || usage == NY45SpecialUsage.SC_SPI_DATA)
            {
                return optionSvc.GetOptionLocation(OptionId.SC_SPI_DATA_LENGTH);
            }
            else if (usage == NY45SpecialUsage.SC_SPI_CLOCK)
            {
                return optionSvc.GetOptionLocation(OptionId.SC_SPI_CLOCK_EDGE);
            }

            // Usages without a mapped option get no source location.
            return Location.NO_LOCATION;
        }



        /// <summary>
        /// One claim on a pin: what it is used for and where that use was declared.
        /// </summary>
        class UsageData
        {
            public SpecialUsage Usage;
            public ITextLocation Location;
        }

        /// <summary>
        /// Collects matrix pins from assignment statements whose value is a binary expression.
        /// </summary>
        class MatrixVisitor : QCodeSyntaxWalker
        {
            public List<PinToken> InputPins = new List<PinToken>();
            public List<PinToken> OutputPins = new List<PinToken>();

            public override void AcceptNode(INode node)
            {
                if (!(node is ExpressionAssignStatement))
                {
                    return;
                }

                var src = (node as ExpressionAssignStatement).Expression as BinaryOperatorExpression;
                if (src == null)
                {
                    return;
                }
                // The first operand's array supplies input pins and the last operand's array
                // supplies output pins. Operands that are not arrays contribute nothing.
                var inputArray = src.Expressions.First() as ArrayExpression;
                var outputArray = src.Expressions.Last() as ArrayExpression;

                if (inputArray != null)
                {
                    // Only primitive elements whose token is a pin are kept; other elements are
                    // ignored.
                    var inputElems = inputArray.Expressions.OfType<PrimitiveExpression>().Select(expr => expr.InnerToken);
                    InputPins.AddRange(inputElems.OfType<PinToken>());
                }
                if (outputArray != null)
                {
                    var outputElems = outputArray.Expressions.OfType<PrimitiveExpression>().Select(expr => expr.InnerToken);
                    OutputPins.AddRange(outputElems.OfType<PinToken>());
                }
            }
        }
    }
}
