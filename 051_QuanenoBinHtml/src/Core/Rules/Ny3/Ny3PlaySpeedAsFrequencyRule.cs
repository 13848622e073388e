/*
 * Makes the wrapped field see the bin file's source frequency in place of the PlaySpeed option.
 * GetOption swaps the target for a HidePlaySpeedOption wrapper before delegating. That wrapper
 * answers PlaySpeed with a Result whose value is the frequency, while its raw text keeps the
 * original play speed.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;

namespace Quaneno.Bin.Html.Core.Rules.Ny3
{
    internal class Ny3PlaySpeedAsFrequencyRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other)
                : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                // The wrapper is built fresh on each call, so it always reflects the bin file
                // passed with that call.
                target = new HidePlaySpeedOption(target, binfile);
                return base.GetOption(target, binfile);
            }
        }

        /// <summary>
        /// Forwards every option except PlaySpeed to the real target, but returns null for all
        /// extension options, so the wrapped field cannot read them through this target.
        /// </summary>
        private class HidePlaySpeedOption : IGetOptionable
        {
            private readonly IGetOptionable _other;
            private readonly IBinFileWarp _binfile;

            public HidePlaySpeedOption(IGetOptionable other, IBinFileWarp binfile)
            {
                _other = other;
                _binfile = binfile;
            }

            public IResult GetOption(OptionItem option)
            {
                if (option == OptionItem.PlaySpeed)
                {
                    // The frequency is cast to int, dropping any fraction. If the target has no
                    // PlaySpeed option, the frequency also serves as the raw value.
                    var souceFreq = (int)_binfile.SourceFrequecny;
                    var raw = souceFreq;
                    var m = _other.GetOption(OptionItem.PlaySpeed);
                    if (m != null)
                    {
                        // A present PlaySpeed option must be an ITypeResult<int>, otherwise this
                        // cast throws.
                        raw = ((ITypeResult<int>)m).Value;
                    }

                    return new Result(souceFreq, raw);
                }
                else
                {
                    return _other.GetOption(option);
                }
            }

            public IResult GetExtOption(ExtOptionItem option)
            {
                return null;
            }
        }

        private class Result : ITypeResult<int>
        {
            readonly int _rawValue;

            public Result(int value, int rawValue)
            {
                _rawValue = rawValue;
                Value = value;
            }
 
            public string GetText()
            {
                return string.Format("{0}", Value);
            }

            public int GetValue()
            {
                return Value;
            }

            /// <summary>
            /// Raw text is lowercase hexadecimal: a raw value of 26 gives "1a", while GetText shows
            /// the frequency in decimal.
            /// </summary>
            public string GetRawText()
            {
                return string.Format("{0:x}", _rawValue);
            }

            public int Value { get; private set; }
        }
    }
}
