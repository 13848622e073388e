/*
 * Adjusts the pin current column for two mask chip bodies. Execute picks the field class once,
 * from the document type. For the internal confirm table the pin result is combined with its sink
 * current; other documents may have the pin result replaced by the sink current. Both classes
 * return the wrapped result unchanged for other chips, for a missing or unusable I/O type, or when
 * the needed options are absent.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.Rules;

namespace Quaneno.Bin.Html.Rules.Ny9
{
    internal class Ny9TPinCurrentRule : AbstractRule
    {
        private readonly ConfigData _config;

        public Ny9TPinCurrentRule(ConfigData config)
        {
            _config = config;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            if (_config.DocType == DocType.InternalConfirmTable)
            {
                return new InternalField(orig);
            }
            return new Field(orig);
        }

        private static bool IsAcceptBody(Chip chip)
        {
            // Only mask chips qualify; OTP chips never pass.
            return chip.IsMaskChip && ((int)chip.MaskPN == 36880 || (int)chip.MaskPN == 36882);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var origResult = base.GetOption(target, binfile);
                if (origResult == null)
                {
                    return null;
                }

                if (!IsAcceptBody(binfile.GetChip()))
                {
                    return origResult;
                }

                // Pins with no I/O type, or with type None, keep the original text.
                var io = target.GetOption(OptionHelper.BasicOption.IOTypeHM) as ITypeResult<PinIoModeType>;
                if (io == null || io.Value == PinIoModeType.None)
                {
                    return origResult;
                }

                var opt1 = target.GetOption(OptionHelper.BasicOption.P2ControlType) as ITypeResult<ConnectType>;
                var opt2 = target.GetOption(OptionHelper.P2Option.Sink) as ITypeResult<SinkCurrentType>;
                // Without a sink option, an SMT control type shows "-" and any other control type
                // keeps the original.
                if (opt2 == null)
                {
                    if (opt1 != null && opt1.Value == ConnectType.SMT)
                    {
                        return new ChangeTextResult("-", origResult);
                    }

                    return origResult;
                }
                if (opt1 == null)
                {
                    return origResult;
                }
                // The sink current result replaces the original only when both options exist and
                // the control type is SMT.
                if (opt1.Value != ConnectType.SMT)
                {
                    return origResult;
                }

                return opt2;
            }
        }

        private class InternalField : OptionFieldAdapter
        {
            public InternalField(IOptionField orig) : base(orig)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var origResult = base.GetOption(target, binfile);
                if (origResult == null)
                {
                    return null;
                }

                if (!IsAcceptBody(binfile.GetChip()))
                {
                    return origResult;
                }

                var io = target.GetOption(OptionHelper.BasicOption.IOTypeHM) as ITypeResult<PinIoModeType>;
                if (io == null)
                {
                    return origResult;
                }
                // The internal table combines results only for OtherIO and Out pins.
                if (io.Value != PinIoModeType.OtherIO
                    && io.Value != PinIoModeType.Out)
                {
                    return origResult;
                }

                var opt = target.GetOption(OptionHelper.P2Option.Sink) as ITypeResult<SinkCurrentType>;
                if (opt == null)
                {
                    return origResult;
                }

                return new InternalResult(origResult, opt);
            }
        }

        /// <summary>
        /// Shows "original / sink" text and takes its value from the original result.
        /// </summary>
        private class InternalResult : CombineResult
        {
            private readonly IResult _result1, _result2;

            public InternalResult(IResult r1, IResult r2) : base(new IResult[] { r1, r2 })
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
    }
}
