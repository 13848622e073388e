/*
 * Adjusts a PIN0-related field, but only on mask chips whose mask part number is N9010. Which
 * wrapper is used is decided from the config's document type when the rule is applied. For the
 * internal confirm table, Output and AutoRepeat modes combine the field's result with the PIN0
 * output current. For any other document type, the output current replaces the result when PIN0 is
 * not disabled and its pull-high resistor is a pull-up. A missing option or a failed check falls
 * back to the wrapped field's result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny9
{
    class Ny9TPinCurrentRule : AbstractRule
    {
        private readonly IConfigImp _config;

        public Ny9TPinCurrentRule(IConfig config)
        {
            // The cast throws InvalidCastException when the config does not implement IConfigImp.
            _config = (IConfigImp) config;
        }
        protected override IOptionField Execute(IOptionField orig)
        {
            // The document type is checked once per conversion, not again on each read.
            if (_config.DocType == DocType.InternalConfirmTable)
            {
                return new InternalField(orig);
            }
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }
                // Chips other than N9010 mask chips keep the plain result.
                if (!IsAcceptBody(binfile.GetChip()))
                {
                    return result;
                }
                var mode = target.GetOption(OptionItem.PIN0_IO_MODE) as ITypeResult<PinIoModeType>;
                if (mode == null)
                {
                    return result;
                }
                // A disabled pin keeps its original result; every other mode goes on to the
                // current and resistor checks.
                if (mode.Value == PinIoModeType.Disabled)
                {
                    return result;
                }
                var current = target.GetOption(OptionItem.PIN0_IO_OUTPUT_CURRENT) as ITypeResult<SinkCurrentType>;
                if (current == null)
                {
                    return result;
                }
                var connect = target.GetOption(OptionItem.PIN0_IO_PULL_HIGH_RESISTOR_IN_IO_1) as ITypeResult<ConnectedType>;
                if (connect == null)
                {
                    return result;
                }
                // Only a pull-up connection lets the current replace the result.
                if (connect.Value != ConnectedType.Pullup)
                {
                    return result;
                }
                // The output current result is returned in place of the field's own result, so
                // both its text and its value come from the current option.
                return current;
            }
        }

        private class InternalField : OptionFieldAdapter
        {
            public InternalField(IOptionField orig) : base(orig)
            {}

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var result = base.GetOption(target, binfile);
                if (result == null)
                {
                    return null;
                }
                if (!IsAcceptBody(binfile.GetChip()))
                {
                    return result;
                }
                var mode = target.GetOption(OptionItem.PIN0_IO_MODE) as ITypeResult<PinIoModeType>;
                if (mode == null)
                {
                    return result;
                }
                // Only AutoRepeat and Output modes go on; every other mode, including Disabled,
                // keeps the original result.
                if (mode.Value != PinIoModeType.AutoRepeat && mode.Value != PinIoModeType.Output)
                {
                    return result;
                }
                var current = target.GetOption(OptionItem.PIN0_IO_OUTPUT_CURRENT) as ITypeResult<SinkCurrentType>;
                if (current == null)
                {
                    return result;
                }
                // The field's result comes first, so the combined value is the field's value, not
                // the current's.
                return new InternalResult(result, current);
            }
        }

        /// <summary>
        /// Joins two results into one. Texts "A" and "B" become "A / B", and the value is the first
        /// result's value.
        /// </summary>
        private class InternalResult : CombineResult
        {
            private readonly IResult _result1;
            private readonly IResult _result2;

            public InternalResult(IResult r1, IResult r2) : base(new []{r1,r2})
            {
                _result1 = r1;
                _result2 = r2;
            }

            public override string GetText()
            {
                return string.Format("{0} / {1}", _result1.GetText(), _result2.GetText());
            }

            public override int GetValue()
            {
                return _result1.GetValue();
            }
        }

        /// <summary>
        /// Both conditions must hold: the chip is a mask chip and its mask part number is N9010.
        /// </summary>
        private static bool IsAcceptBody(Chip chip)
        {
            return chip.IsMaskChip && chip.MaskPN == Quaneno.Bin.Core.PNumber.N9010;
        }
    }
}
